namespace ttUIBase
{
	/// <summary>
	/// Base of UIWorldMap. It derives from the global UIBase so that the world map sits in
	/// UIManager's List&lt;UIBase&gt; and fits GetUIComponent&lt;T&gt; where T : UIBase.
	/// </summary>
	public abstract class UIBase : global::UIBase
	{
	}
}
