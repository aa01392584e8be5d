// Stands in for the handheld's soft input panel (InputPanel of Microsoft.WindowsCE.Forms). These machines
// have no soft keyboard, so Enabled only records whether the panel was asked for.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool _enabled = false;

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}
	}
}
