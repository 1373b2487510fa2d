/// <summary>
/// An item of the gallery grid; UI_Treasure scrolls to one when centring its view.
/// </summary>
public class UI_Gallery_Selection : UI_Selectable_Base
{
}
