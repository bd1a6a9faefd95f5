/*
 * StartListening registers word, final-state and onRms float callbacks; Stop and Cancel end
 * listening.
 */
using System;

public interface IShenmaYuyin
{
	void StartListening(Action<string> onGetYuyinWord, Action<bool> onGetIsFinalState, Action<float> onRms);

	void StopListening();

	void CancelListening();
}
