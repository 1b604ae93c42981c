/*
 * Menu label that stands for one editor-control type: it shows its text in light gray, turns blue
 * while the mouse is over it, goes back to a dark background when the mouse leaves, and builds a
 * fresh control of type T on request.
 */
using System;
using System.Windows.Controls;
using Levfier.GUI.EditorControls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Levfier.GUI.MenuLabels
{
	[Serializable]
	public class EditorMenuLabel<T> : Label, IEditorControlCreatable
		where T : EditorControl, new()
	{
		public EditorMenuLabel(string text)
		{
			this.Content = text;
			this.Foreground = Brushes.LightGray;
			this.MouseEnter += new System.Windows.Input.MouseEventHandler(EditorMenuLabel_MouseEnter);
			this.MouseLeave += new System.Windows.Input.MouseEventHandler(EditorMenuLabel_MouseLeave);
		}

		void EditorMenuLabel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.Background = new SolidColorBrush(Color.FromArgb(255, 24, 24, 24));
		}

		void EditorMenuLabel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.Background = new SolidColorBrush(Color.FromArgb(255, 0, 170, 222));
		}

		#region IEditorControlCreatable

		public EditorControl CreateEditorControl()
		{
			// The new() constraint on T lets each call return a separate instance made with T's
			// default constructor.
			return new T();
		}

		#endregion
	}
}
