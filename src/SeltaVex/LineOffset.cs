/*
 * Three line offset modes: centered, inner and outer.
 */
namespace SeltaVex
{
    public enum LineOffset
    {
        Centered,
        Inner,
        Outer,
    }
}
