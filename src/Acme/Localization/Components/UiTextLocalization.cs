namespace Acme.Localization.Components
{
    // The localized text of the UI Text of its object: TextLocalization does it for Text and TMP_Text alike.
    public class UiTextLocalization : TextLocalization
    {
    }
}
