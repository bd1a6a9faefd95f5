/*
 * Lobby menu navigation hooks; OnNavigatingFrom answers through a NavigationCancelEventArgs
 * callback before the From and To events fire.
 */
using System;
using UnityEngine;

public interface IUILobbyMenu
{
	void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete);

	void OnNavigatedFrom(NavigationEventArgs navigateToArgs);

	void OnNavigatedTo(NavigationEventArgs navigateFromArgs);

	void NavigateTo();

	void NavigateTo(IUILobbyMenu navigateTo);
}
