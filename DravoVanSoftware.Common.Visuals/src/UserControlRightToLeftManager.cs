/*
 * Keeps a control's RightToLeft equal to that of its nearest ancestor that does not inherit. It
 * listens to the parent's RightToLeftChanged and the control's ParentChanged, moving the parent
 * subscription whenever the parent switches. It also builds a mirroring matrix for drawing.
 */
using System;
using System.Windows.Forms;

namespace DravoVanSoftware.Common.Visuals
{
	public class UserControlRightToLeftManager
	{
		private Control control;
		private Control priorParent;

		public UserControlRightToLeftManager(Control control)
		{
			this.control = control;
			priorParent = control.Parent;
			if (control.Parent != null)
				control.Parent.RightToLeftChanged += OnParentRightToLeftChanged;
			control.ParentChanged += OnParentChanged;
			SetRightToLeftToParent();
		}

		public System.Drawing.Drawing2D.Matrix RTLTransform
		{
			get { return RTLTransformMatrix(control); }
		}

		/// <summary>
		/// For RightToLeft.Yes, translation applies before scaling, so client x maps to width-1-x;
		/// width 100 turns x 0 into 99. Otherwise the identity is returned.
		/// </summary>
		public static System.Drawing.Drawing2D.Matrix RTLTransformMatrix(Control control)
		{
			System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
			if (control.RightToLeft == RightToLeft.Yes)
			{
				transform.Scale(-1, 1);
				transform.Translate(-control.ClientRectangle.Width + 1, 0);
			}
			return transform;
		}

		private void OnParentRightToLeftChanged(object sender, EventArgs e)
		{
			SetRightToLeftToParent();
		}

		private void OnParentChanged(object sender, EventArgs e)
		{
			if (priorParent != null)
				priorParent.RightToLeftChanged -= OnParentRightToLeftChanged;
			priorParent = control.Parent;
			if (control.Parent != null)
				control.Parent.RightToLeftChanged += OnParentRightToLeftChanged;
			SetRightToLeftToParent();
		}

		private void SetRightToLeftToParent()
		{
			Control parent = control.Parent;
			// Skips Inherit ancestors. If none sets a value, the control keeps its own.
			while (parent != null && parent.RightToLeft == RightToLeft.Inherit)
				parent = parent.Parent;
			if (parent != null)
				control.RightToLeft = parent.RightToLeft;
		}
	}
}
