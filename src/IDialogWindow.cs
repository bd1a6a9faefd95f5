/*
 * ShowDialog takes generic content, a title and a depth, and reports a DialogResult through its
 * callback; GoBack returns a bool.
 */
using System;

public interface IDialogWindow
{
	string DialogContent { get; }

	string DialogTitle { get; }

	int Depth { get; }

	bool IsCanGoBack { get; }

	void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate);

	void UpdateDialogValue();

	bool GoBack();
}
