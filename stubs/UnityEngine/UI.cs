// Stand-in for the Unity engine's UI module (UnityEngine.UI): Text, Image and Slider keep the
// values the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { }

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}
