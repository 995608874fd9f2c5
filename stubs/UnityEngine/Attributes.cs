// Stand-in for Unity's script attributes: markers only.
using System;

namespace UnityEngine {
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
