// Stand-in for TextMesh Pro (namespace TMPro), part of the engine stand-in: a label keeps its text and
// colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		public string text = "";
	}

	public class TextMeshProUGUI : TMP_Text { }
}
