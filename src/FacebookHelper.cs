/*
 * Declares an empty class; LocalDataCenter keeps one instance of it.
 */
using PriveLio.Diagnostics;

public class FacebookHelper
{
}
