namespace Other.UISupport
{
    // A text whose rect grows with its text inside a layout; headless there is no layout, so it keeps the text.
    public class AutosizeLayoutTextRect : AutosizeTextRect
    {
    }
}
