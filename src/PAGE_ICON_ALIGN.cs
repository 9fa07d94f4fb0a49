/*
 * Page icon placement: disabled, at the top, or at the bottom.
 */
using PriveLio;

public enum PAGE_ICON_ALIGN
{
	DISABLE,
	TOP,
	BOTTOM
}
