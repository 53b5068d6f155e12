namespace Ixberex
{
	/// <summary>
	/// The framework's dimmer: a blank panel that a popup opens as a dependent just under itself.
	/// </summary>
	public class MaskPanel : AbstractPanel
	{
	}
}
