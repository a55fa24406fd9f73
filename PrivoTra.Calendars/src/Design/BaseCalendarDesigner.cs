/*
 * Gives calendar controls one design-time verb, captioned by Resources.StrAbout, whose click
 * handler calls Demo.Show(false).
 */
using PrivoTra.Properties;
using System;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using PrivoTra.Forms;

namespace PrivoTra.Calendars.Design
{
	internal class BaseCalendarDesigner : ControlDesigner
	{
		private DesignerVerbCollection verbs;

		public BaseCalendarDesigner()
		{
			verbs = new DesignerVerbCollection(new DesignerVerb[]{
				new DesignerVerb(Resources.StrAbout, new EventHandler(OnAboutClick))
				});
		}

		private void OnAboutClick(object sender, EventArgs e)
		{
			Demo.Show(false);
		}

		/// <summary>
		/// Returns the collection built once in the constructor, so every call yields the same
		/// single verb.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get { return verbs; }
		}
	}
}
