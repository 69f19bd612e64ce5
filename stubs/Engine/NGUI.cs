// Stand-in for NGUI, the game's UI library: the widgets' values that the scripts read and write.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public float alpha = 1f;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
}

public class UIInput : MonoBehaviour {
	public string value = "";
}

public class UISlider : MonoBehaviour {
	public float value = 1f;
}

public class UIPopupList : MonoBehaviour {
	public string value = "";
}
