using UnityEngine;

namespace Menu {
	/// <summary>
	/// Menu button that leaves the screen shown now and calls the MenuBase Show method named in show.
	/// </summary>
	public class ButtonShow : ButtonScroll {
		public string show;

		/******************************************************************************/
		protected override void DoTouch () {
			transform.Find("/MenuBase").SendMessage("OutAndShow", show);
		}
	}
} // end of namespace
