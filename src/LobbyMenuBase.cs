/*
 * Keeps one static stack of lobby menus shared by every instance, so navigation history spans all
 * menus. Going forward, the top menu hands off: it hides itself through OnNavigatedFrom and the
 * target pushes itself in OnNavigatedTo. Going back, the top menu is first asked through
 * OnNavigatingFrom, which can cancel, and its loading task can hold it. Then it is popped,
 * destroyed entries below are skipped, and the menu beneath is shown again without a second push.
 * With fewer than two entries, GoBack raises the exit-game notice instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class LobbyMenuBase : MonoBehaviour, IUILobbyMenu
{
    /// <summary>
    /// Single listener; registering replaces the earlier one. It gets true when more than one menu
    /// is stacked.
    /// </summary>
    private static Action<bool> _onMenuBackStackChanged;
    /// <summary>
    /// The top entry is the menu on screen; the trim methods always leave at least one entry.
    /// </summary>
    private static Stack<IUILobbyMenu> _menuStack = new Stack<IUILobbyMenu>();

    public static void RegistMenuBackStackChange(Action<bool> onMenuBackStackChanged)
    {
        _onMenuBackStackChanged = onMenuBackStackChanged;
    }

    public static void GoBack(Action<bool> onComplete)
    {
        if (_menuStack.Count >= 2)
        {
            var curMenu = _menuStack.Peek();
            // If this callback never fires or reports a cancel, the stack is unchanged and
            // onComplete is not called.
            curMenu.OnNavigatingFrom((cancelArgs) =>
            {
                if (!cancelArgs.IsCancel)
                {
                    bool isWaitLoadding = false;
                    if(curMenu is LobbyMenuBase)
                    {
                        // A menu still waiting on loading stays on top, and onComplete is not
                        // called.
                        isWaitLoadding = (curMenu as LobbyMenuBase).WaitLoadingTask.IsWaitLoading;
                    }
                    if (!isWaitLoadding)
                    {
                        _menuStack.Pop();

                        // A destroyed Unity object compares equal to null, so dead entries below
                        // the top are popped until a live one is found or the stack is empty.
                        LobbyMenuBase preMenu = (LobbyMenuBase)_menuStack.Peek();
                        while (preMenu == null && _menuStack.Count > 0)//如果前一个面板被销毁了，则直接出栈
                        {
                            _menuStack.Pop();
                            preMenu = _menuStack.Count > 0 ? (LobbyMenuBase)_menuStack.Peek() : null;
                        }
                        // Since curMenu is already popped, its own top-of-stack check fails and it
                        // is only hidden; preMenu may be null here.
                        curMenu.OnNavigatedFrom(new NavigationEventArgs(true, preMenu));
                        if (preMenu != null)
                        {
                            // IsGoBack true keeps OnNavigatedTo from pushing preMenu again, since
                            // it is already on top.
                            preMenu.OnNavigatedTo(new NavigationEventArgs(true, curMenu));
                        }

                        // For example, three entries before going back leave two, so true is
                        // reported.
                        bool isCanGoBack = _menuStack.Count >= 2;
                        if (onComplete != null)
                        {
                            onComplete(isCanGoBack);
                        }
                    }
                }

            });
        }
        else
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            // Reached with zero or one entry; onComplete(false) runs before the exit notice.
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnExitGameNotice();
        }
    }

    public static void GoBackTo(LobbyMenuBase lobbyMenuGoBackTo, Action<bool> onComplate)
    {
        if (_menuStack.Count >= 2)
        {
            var curMenu = _menuStack.Peek();
            if (lobbyMenuGoBackTo != curMenu)
            {
                // Walks back one GoBack at a time, ignoring each step's result; a cancelled or
                // held step stops the walk without calling onComplate. For stack A,B,C with target
                // A, C and then B are popped, then true is reported.
                GoBack((isSuc) => {
                    GoBackTo(lobbyMenuGoBackTo,onComplate);
                });
            }
            else
            {
                onComplate.Execute(true);
            }
        }
        else
        {
            // The stack can be empty here when GoBack popped the last, destroyed, entries; then the
            // target is not reached.
            var curMenu = _menuStack.Count > 0 ? _menuStack.Peek() : null;
            if (lobbyMenuGoBackTo != curMenu)
            {
                onComplate.Execute(false);
            }
            else
            {
                onComplate.Execute(true);
            }
        }
    }

    /// <summary>
    /// Popped menus get no navigation callbacks and are not hidden; for stack A,B,C trimming C and
    /// B leaves A.
    /// </summary>
    public static void TrimMenuStack(params LobbyMenuBase[] menusToTrim)
    {
        while(_menuStack.Count >= 2)
        {
            IUILobbyMenu topMenu = _menuStack.Peek();
            if(menusToTrim.Contains(topMenu))
            {
                _menuStack.Pop();
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// If menuTrimTo is not stacked, everything down to the bottom entry is popped.
    /// </summary>
    public static void TrimToMenuStack(LobbyMenuBase menuTrimTo)
    {
        while (_menuStack.Count >= 2)
        {
            IUILobbyMenu topMenu = _menuStack.Peek();
            if(menuTrimTo != topMenu)
            {
                _menuStack.Pop();
            }
            else
            {
                break;
            }
        }
    }

    public static void ClearMenuNavigateStack()
    {
        _menuStack.Clear();
    }

    /// <summary>
    /// Unlike ClearMenuNavigateStack, this also drops the back-stack listener.
    /// </summary>
    public static void Reset()
    {
        _menuStack.Clear();
        _onMenuBackStackChanged = null;
    }

    /// <summary>
    /// Overrides can cancel through the args or delay by calling onComplete later.
    /// </summary>
    public virtual void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        onComplete(new NavigationCancelEventArgs());
    }

    public virtual void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Forward navigation keeps this menu stacked beneath the new one; only a back navigation
        // from the top pops it.
        if (_menuStack.Count > 0 && _menuStack.Peek() as LobbyMenuBase == this && navigateToArgs.IsGoBack)
        {
            _menuStack.Pop();
        }
        gameObject.SetActive(false);
    }

    public virtual void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // An empty stack accepts the menu even on a back navigation, making it the root.
        if (_menuStack.Count == 0)
        {
            _menuStack.Push(this);
        }
        else
        {
            if (!navigateFromArgs.IsGoBack)
            {
                _menuStack.Push(this);
            }
        }
        
        if (_onMenuBackStackChanged != null)
        {
            _onMenuBackStackChanged(_menuStack.Count > 1);
        }
        // Overrides must call base to set the flag, or initialisation repeats on every visit.
        if(!IsInited)
        {
            OnInitMenu();
        }
        gameObject.SetActive(true);
    }

    private bool _isInited = false;

    public bool IsInited
    {
        get
        {
            return _isInited;
        }
    }

    public virtual void OnInitMenu()
    {
        _isInited = true;
    }

    /// <summary>
    /// The top menu performs the hand-off, so targeting the menu already on top does nothing.
    /// </summary>
    public void NavigateTo()
    {
        if(_menuStack.Count == 0)
        {
            OnNavigatedTo(new NavigationEventArgs(false, this));
        }
        else
        {
            var curMenu = _menuStack.Peek();
            curMenu.NavigateTo(this);
        }
    }

    public void NavigateTo(IUILobbyMenu navigateTo)
    {
        if(navigateTo as LobbyMenuBase != this && _menuStack.Count > 0)
        {
            var curMenu = _menuStack.Peek();
            if (curMenu as LobbyMenuBase == this)
            {
                // This menu is hidden before the target pushes itself above it.
                OnNavigatedFrom(new NavigationEventArgs(false, navigateTo));
                navigateTo.OnNavigatedTo(new NavigationEventArgs(false, this));
            }
        }
    }

    public virtual void OnDestroy()
    {
        // Only the top menu unwinds here; destroyed menus lower down stay until GoBack skips them.
        if (_menuStack.Count > 0 && _menuStack.Peek() == this)
        {
            try
            {
                // IsGoBack false means no pop here, so the pop below does it even if an override
                // throws.
                OnNavigatedFrom(new NavigationEventArgs(false, null));
            }
            catch (Exception ex)
            {
                Logger.LogError(string.Format("lobby menu base {0} OnDestroy Exception:{1}",this, UnityEngine.StackTraceUtility.ExtractStringFromException(ex)));
            }
            if (_menuStack.Count > 0 && _menuStack.Peek() as LobbyMenuBase == this)
            {
                _menuStack.Pop();
            }
        }
    }

    /// <summary>
    /// GoBack reads this to keep the menu on top while loading is pending.
    /// </summary>
    public UIWaitLoadingTask WaitLoadingTask = new UIWaitLoadingTask();



}
