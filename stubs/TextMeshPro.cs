// Stand-in for TextMesh Pro (TMPro), the game's text components.
// TMP_Text and TextMeshProUGUI keep their text, font size, auto-sizing switch and colour (through Graphic) for the
// scripts and the host to read back. No font, mesh or layout exists, so ForceMeshUpdate has nothing to redraw.
namespace TMPro
{
	public class TMP_Text : UnityEngine.UI.Graphic
	{
		public string text { get; set; } = "";
		public float fontSize { get; set; } = 36f;
		public bool enableAutoSizing { get; set; }

		public void SetText(string text) { this.text = text; }

		/// <summary>
		/// Does nothing here; TMP rebuilds the text mesh.
		/// </summary>
		public void ForceMeshUpdate() { }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
