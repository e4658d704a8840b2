// Stand-in for UnityEngine's script attributes (Unity 4 API), written for this project's scripts.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotRenamedAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotConvertedAttribute : Attribute { }

	// AddComponent adds the required components first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		/// <summary>
		/// Takes one type only; Unity's also has constructors for two and three types.
		/// </summary>
		public RequireComponent(Type type) { this.type = type; }
	}
}
