// Stand-in for the PlayMaker plug-in (HutongGames.PlayMaker): the attributes the game's actions carry.
// They are editor hints in PlayMaker; here they are markers that keep their values.
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory { Network, GameUI }

	public enum UIHint { None, TextArea, Variable }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public string Category { get; }
		public ActionCategoryAttribute(string category) { Category = category; }
		public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHint Hint { get; }
		public UIHintAttribute(UIHint hint) { Hint = hint; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public Type[] Types { get; }
		public CheckForComponentAttribute(params Type[] types) { Types = types; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; }
		public TooltipAttribute(string text) { Text = text; }
	}
}

namespace HutongGames.PlayMaker.Action
{
	/// <summary>Makes the namespace exist: the game's files alias it (using PlayMakerAction = HutongGames.PlayMaker.Action).</summary>
	public static class Placeholder
	{
	}
}
