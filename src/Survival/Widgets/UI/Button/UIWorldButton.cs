namespace Survival.Widgets.UI.Button
{
    // A button on an object of the world (the map's markers): a tap on the object runs its handler.
    public class UIWorldButton : UISimpleButton
    {
    }
}
