/*
 * Lists the selectable color schemes; Classic and Outlook2003 share the value zero.
 */
namespace CustomControls
{
    public enum ColorSchemes
    {
        Outlook2003,
        Classic = Outlook2003,
        Outlook2007,
        Custom = 3,
        Modern = 2
    }
}
