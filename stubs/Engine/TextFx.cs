// Stand-in for TextFx, the animated text library: TextFxNative keeps the text it shows; EffectManager exists as a type.
using UnityEngine;

namespace TextFx {
	public class TextFxNative : MonoBehaviour {
		public string text = "";

		public void SetText(string new_text) {
			text = new_text;
		}
	}

	public class EffectManager : MonoBehaviour {
	}
}
