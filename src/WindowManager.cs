/*
 * Manages a single set of NGUI windows and notifications: it decides which window is active, shows
 * and hides them, and stacks their panel depths. ShowWindow either defers a window until a
 * matching GameEvent arrives through CheckWindowToOpen, or puts it in a queue. Only the last queue
 * in _queues supplies the active window, chosen by WindowQueue.GetNextWindow. Any show or hide
 * then runs UpdateZ, which lays out depths for background windows, then the fader, the active
 * window, the active notify, the tutorial and the selection frame. Notifications have their own
 * FIFO, and only one is shown at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using evbenia.plugins;


public class WindowManager
{
	private int _nextWindowId = 1;

	/// <summary>
	/// Created lazily by Get on first access.
	/// </summary>
	private static WindowManager _instance;
	
	public static WindowManager Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new WindowManager();
			}
			return _instance;
		}
	}



	/// <summary>
	/// Windows currently shown, in the order they were first shown; UpdateZ stacks background
	/// windows in this order, so earlier ones sit lower.
	/// </summary>
	private List<BaseWindow2> _shownWindows;

	private WindowQueueItem _activeWindow;

	/// <summary>
	/// Windows waiting for their GameEvent; each is moved into a queue by CheckWindowStack.
	/// </summary>
	private List<WindowQueueItem> _windowStack;

	/// <summary>
	/// Index 0 is the default queue and is never removed; each ASSETS-layer window pushes a new
	/// queue on top, and only the top queue provides the active window.
	/// </summary>
	private List<WindowQueue> _queues;

	private Queue<NotifyQueueItem> _notifyForShow;

	/// <summary>
	/// At most one notify is shown; later ones wait in _notifyForShow.
	/// </summary>
	private NotifyQueueItem _activeNotify;

	public BaseWindow2 activeWindow
	{
		get { return _activeWindow == null ? null : _activeWindow.window; }
	}

	public WindowManager()
	{
		_windowStack = new List<WindowQueueItem>();

		_shownWindows = new List<BaseWindow2>();
		
		_queues = new List<WindowQueue>();
		// Queue 0 exists from construction, so _queues.Last() and _queues[0] always have a target.
		_queues.Add(new WindowQueue());
		
		_notifyForShow = new Queue<NotifyQueueItem>();
		
		NextDepth = DEFAULT_DEPTH;
	}

    /// <summary>
    /// True when any of the three named singletons is currently present.
    /// </summary>
    public static bool IsNetworkRequiredInWindow()
    {
        if (BankWindow.Get != null || MiniBankWindow.Get != null || ExitLocationHUD.Get != null)
            return true;
        else
            return false;
    }

    public void ShowWindow(BaseWindow2 window, object userData)
	{		
		// Event-bound windows are only stored here; they appear later when CheckWindowToOpen
		// receives their event.
		if(IsWindowShowByEvent(window))
		{
			AddWindowToStack(window, userData);
		}
		else
		{
			ProcessQueue(window, userData);
			ShowActiveWindow();
        }
	}

	public void ShowNotify(BaseNotify notify, object userData)
	{
		NotifyQueueItem item = new NotifyQueueItem(notify, userData);
	
		// Showing immediately only when nothing is active and nothing is waiting keeps notifies in
		// arrival order.
		if(_activeNotify == null && _notifyForShow.Count == 0)
		{
			_activeNotify = item;			
			ShowActiveNotify();
		}
		else
		{
			_notifyForShow.Enqueue(item);
		}
	}
	
	public void ShowActiveNotify()
	{
		if(_activeNotify == null)
		{
			return;
		}

		// When no window is shown, UpdateZ returns before UpdateZForNotifies, so the notify keeps
		// whatever depth it already has.
		UpdateZ();

		if(!_activeNotify.Notify.isShown)
		{
			_activeNotify.Notify.isShown = true;

			NGUITools.SetActive(_activeNotify.Notify.gameObject, true);			

			_activeNotify.Notify.OnShow(_activeNotify.UserData);
		}
	}
	
	private void CheckOpenNotify()
	{
		if(_activeNotify != null || _notifyForShow.Count == 0)
		{
			return;
		}
		
		_activeNotify = _notifyForShow.Dequeue();
		ShowActiveNotify();
	}
	
	public void HideNotify(BaseNotify notify)
	{
		// Only the active notify can be hidden; a queued one passed here is ignored and still
		// shown later.
		if(_activeNotify == null || _activeNotify.Notify != notify)
		{
			return;
		}
		
		_activeNotify.Notify.isShown = false;
		
		NGUITools.SetActive(_activeNotify.Notify.gameObject, false);
		
		_activeNotify.Notify.OnHide();
		
		_activeNotify = null;
		
		CheckOpenNotify();
	}
	
	public void HideWindow(BaseWindow2 window)
	{
		// Acts only on the current active window, matched by windowId, so hiding a background
		// window does nothing.
		if(_activeWindow == null || window == null || window.windowParams.windowId != _activeWindow.window.windowParams.windowId)
		{
			return;
		}

		// Kept so that, after the next window is picked, the code can tell whether the active
		// window changed.
		int lastWindowId = _activeWindow.window.windowParams.windowId;

		for(int i = 0; i < _queues.Count; i++)
		{	
			WindowQueue queue = _queues[i];

			if(queue.IsWindowInQueue(window))
			{
				_shownWindows.Remove(window);

				window.isShown = false;

				RSNGUITools.SetActive(window.gameObject, false);

				window.OnHide();

				queue.RemoveWindow(window);

				break;
			}
		}

		// Must run before ShowActiveWindow, so that an emptied top queue is dropped and the queue
		// below becomes the source of the next active window.
		CheckQueues();

		CheckWindowToOpen();

		UpdateZ();

		// Also fires for a window that was shown for the first time just now, because
		// ShowActiveWindow gave it a new windowId; that window has already had OnShow.
		if(_activeWindow != null && _activeWindow.window.windowParams.windowId != lastWindowId)
		{
			_activeWindow.window.OnBecameActive();
		}

		UpdateVisibleInvisibleStuff();
	}
	
	public void HideActiveWindow()
	{
		// Modal windows are never closed this way, which is what stops HideAllWindow's loop at a
		// modal window.
		if(_activeWindow != null && !_activeWindow.window.windowParams.isModal)
		{
			HideWindow(_activeWindow.window);
		}
	}
	
	/// <summary>
	/// Hides the top window on each pass until no window is active or the active one is modal.
	/// </summary>
	public void HideAllWindow()
	{
		while(_activeWindow != null && _activeWindow.window != null && !_activeWindow.window.windowParams.isModal)
		{
			HideActiveWindow();
		}
	}

    public const int DEFAULT_DEPTH = 11;

	public int NextDepth { get; private set; }

	
	private bool IsWindowShowByEvent(BaseWindow2 window)
	{
		return window.windowParams.inEvent != GameEvent.DEFAULT_UNUSED;
	}
	
	private void AddWindowToStack(BaseWindow2 window, object userData)
	{
		// The flag is cleared again when CheckWindowStack releases the window.
		window.windowParams.isDelayed = true;

		_windowStack.Add(new WindowQueueItem(window, userData));
	}

	public void CheckWindowToOpen(GameEvent gameEvent)
	{
		CheckWindowStack(gameEvent);

		ShowActiveWindow();
	}
	
	private void CheckWindowStack(GameEvent gameEvent)
	{
		List<int> removeIds = new List<int>();
		
		// Without an active screen nothing is released, and the waiting windows stay stored for a
		// later event.
		if(ScreenManager.Get != null && ScreenManager.Get.activeScreen != null)
		{
			for(int i = 0; i < _windowStack.Count; i++)
			{
				if(_windowStack[i].window.windowParams.inEvent == gameEvent)
				{
					_windowStack[i].window.windowParams.isDelayed = false;

					ProcessQueue(_windowStack[i].window, _windowStack[i].userData);

					removeIds.Add(i);
				}
			}
			
			if(removeIds.Count > 0 && _windowStack.Count > 0)
			{
				// removeIds is ascending, so deleting from the end keeps earlier indices valid;
				// e.g. ids [1,3] remove index 3 first, then 1.
				for (int i = removeIds.Count - 1; i >= 0; i-- )
				{
					int itemNum = removeIds[i];
					if(itemNum >= 0 && itemNum < _windowStack.Count)
					{
						_windowStack.RemoveAt(itemNum);
					}
					else
					{
						Debug.LogWarning("CheckWindowStack: Trying to delete data with incorrect array index");
					}
				}
			}
		}
	}

	private void ProcessQueue(BaseWindow2 window, object userData)
	{
		WindowQueue queue = null;

		//search window in all queues
		for (int i = 0; i < _queues.Count; i++)
		{
			if(_queues[i].IsWindowInQueue(window))
			{
				queue = _queues[i];
				break;
			}
		}

		// For a non-negative layer the queue found above is discarded: ASSETS always opens a new
		// top queue, GUEST joins the current top one, and every other layer goes to queue 0.
		if(window.windowParams.layer >= 0)
		{
			if(window.windowParams.layer == WindowLayer.ASSETS)
			{
				queue = new WindowQueue();
				
				_queues.Add(queue);
			}
			else if(window.windowParams.layer == WindowLayer.GUEST)
			{
				queue = _queues.Last();
			}
			else
			{	
				queue = _queues[0];
			}
		}

		queue.AddWindow(window, userData);
	}
	
	private void ShowActiveWindow()
	{
		WindowQueueItem beforeActiveWindow = _activeWindow;

		// Only the top queue is consulted; windows in lower queues stay shown but cannot become
		// active.
		_activeWindow = _queues.Last().GetNextWindow();
				
		// Added before UpdateZ so the new window is counted in the depth layout.
		if(_activeWindow != null && !_activeWindow.window.isShown)
		{
			_shownWindows.Add(_activeWindow.window);
		}

		UpdateZ();
		UpdateVisibleInvisibleStuff();

		RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, false);
		
		if(_activeWindow != null)
		{
				ActivateWindow(_activeWindow, true);

				if(!_activeWindow.window.isShown)
				{	
					_activeWindow.window.isShown = true;
				
					// Ids are handed out only on first show, starting at 1, so a window that
					// returns to the top keeps its id.
					_activeWindow.window.windowParams.windowId = _nextWindowId;

					RSNGUITools.SetActive(_activeWindow.window.gameObject, true);

					// Gamepad control moves from the previous active window to the new one;
					// ActivateWindow ignores a null previous item.
					ActivateWindow(beforeActiveWindow, false);

					_activeWindow.window.OnShow(_activeWindow.userData);
									
					_nextWindowId++;
				}
		}
		else
		{
			// With no window active on Android TV over the map HUD, focus goes back to the
			// selection frame at the map's default position.
			if(MapHUD.Get != null && DeviceInfo.Get.IsAndroidTV)
			{
				RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, true);

				ScreenManager.Get.selectionFrame.GetComponent<SelectionFrame>().SetSize(MapHUD.Get.TVDefaultPosition, true);
				
				ScreenManager.Get.selectionFrame.GetComponent<SelectionFrame>().SetEnabledArrows(true, true, true, true);
			}
		}
    }

    private void ActivateWindow(WindowQueueItem item, bool active)
	{
		// Gamepad activation matters only on Android TV; on other devices this is a no-op.
		if(!DeviceInfo.Get.IsAndroidTV)
		{
			return;
		}

		if(item != null)
		{
			item.window.ActivateGamePad(active);
		}
	}
	
	private void CheckQueues()
	{
		// Removes at most one queue per call: the first empty queue above index 0.
		int deleteIndex = -1;
		
		for (int i = 0; i < _queues.Count; i++)
		{
			if(_queues[i].Count == 0 && i != 0)
			{
				deleteIndex = i;
				break;
			}
		}

		if(deleteIndex > 0)
		{
			_queues.RemoveAt(deleteIndex);
		}
	}
	
	private void CheckWindowToOpen()
	{
		ShowActiveWindow();
	}

	public void SetVisibleNotActiveStuff(bool visible)
	{
        for (int i = 0; i < _shownWindows.Count; i++)
        {
            if (_shownWindows[i] == activeWindow)
                continue;

            // Hidden windows get alpha 0 but stay active and stay in _shownWindows, so their depth
            // layout is kept.
            _shownWindows[i].GetComponent<UIPanel>().alpha = visible ? 1.0f : 0.0f;

            for (int j = 0; j < _shownWindows[i].childPanels.Length; j++)
            {
                _shownWindows[i].childPanels[j].childPanel.GetComponent<UIPanel>().alpha = visible ? 1.0f : 0.0f;
            }
        }

        if (activeWindow != null)
        {
            activeWindow.GetComponent<UIPanel>().alpha = 1.0f;

            for (int j = 0; j < activeWindow.childPanels.Length; j++)
            {
                activeWindow.childPanels[j].childPanel.GetComponent<UIPanel>().alpha = 1.0f;
            }
        }

        if (_shownWindows.Count > 0)
        {
            // The fader is set to 0.75 while the others are visible, or 0 while they are hidden.
            ScreenManager.Get.fader.SetAlphaForce(visible ? 0.75f : 0.0f);
        }
	}

	private void UpdateZ()
	{
        // With nothing shown, the map is unlocked, the fader hidden, NextDepth reset to 11, the
        // tutorial put at 11 and the selection panel at 51.
        if (_shownWindows.Count == 0)
        {
            if (ScreenManager.Get.globalMapScreen != null)
            {
                ScreenManager.Get.globalMapScreen.Unlock();
            }

            ScreenManager.Get.fader.Hide();

            NextDepth = DEFAULT_DEPTH;

            UpdateTutorialDepth(NextDepth);
            UpdateSelectionFrameDepth(NextDepth + SELECTION_FRAME_DEPTH_OFFSET);

            return;
        }

        // Example: one background window whose child has relativeZ 2 gets panel 10 and child 12,
        // so the next depth is 10+1+12 = 23.
        int nextDepth = 10;

        for (int i = 0; i < _shownWindows.Count; i++)
        {
            if (_shownWindows[i] == activeWindow)
            {
                continue;
            }

            _shownWindows[i].panel.depth = nextDepth;

            int maxChildDepth = nextDepth;

            if (_shownWindows[i].childPanels.Length > 0)
            {
                for (int j = 0; j < _shownWindows[i].childPanels.Length; j++)
                {
                    int newDepth = nextDepth + _shownWindows[i].childPanels[j].relativeZ;

                    _shownWindows[i].childPanels[j].childPanel.depth = newDepth;

                    maxChildDepth = Mathf.Max(maxChildDepth, newDepth);
                }
            }

            // Adds the window's start depth to its highest depth, so each step more than doubles
            // the value rather than just passing the top child.
            nextDepth = nextDepth + 1 + maxChildDepth;
        }

        if (ScreenManager.Get.globalMapScreen != null)
        {
            ScreenManager.Get.globalMapScreen.Block();
        }

        //Fader
        ScreenManager.Get.fader.GetComponent<UIPanel>().depth = nextDepth;

        // Continuing the example, the fader sits at 23 and a childless active window at 24, which
        // gives NextDepth 24+1+24 = 49.
        nextDepth++;

        ScreenManager.Get.fader.Show();

        activeWindow.panel.depth = nextDepth;

        int maxChildActiveDepth = nextDepth;

        if (activeWindow.childPanels.Length > 0)
        {
            for (int j = 0; j < activeWindow.childPanels.Length; j++)
            {
                int newDepth = nextDepth + activeWindow.childPanels[j].relativeZ;

                activeWindow.childPanels[j].childPanel.depth = newDepth;

                maxChildActiveDepth = Mathf.Max(maxChildActiveDepth, newDepth);
            }
        }

        nextDepth = nextDepth + 1 + maxChildActiveDepth;

        NextDepth = nextDepth;

        // Notifies go first, so the tutorial and selection frame use the depth after them; e.g. a
        // childless notify at 49 gives 99 for the tutorial and 139 for the selection panel.
        UpdateZForNotifies();
        UpdateTutorialDepth(NextDepth);
        UpdateSelectionFrameDepth(NextDepth + SELECTION_FRAME_DEPTH_OFFSET);
    }

	private void UpdateZForNotifies()
	{
		if(_activeNotify == null)
		{
			return;
		}

        // Places the active notify at the current NextDepth, above every window and the fader,
        // using the same child-depth rule as UpdateZ.
        int nextDepth = NextDepth;

        BaseNotify currentNotify = _activeNotify.Notify;

        currentNotify.panel.depth = nextDepth;

        int maxChildDepth = nextDepth;

        if (currentNotify.childPanels.Length > 0)
        {
            for (int j = 0; j < currentNotify.childPanels.Length; j++)
            {
                int newDepth = nextDepth + currentNotify.childPanels[j].relativeZ;

                currentNotify.childPanels[j].childPanel.depth = newDepth;

                maxChildDepth = Mathf.Max(maxChildDepth, newDepth);
            }
        }

        nextDepth = nextDepth + 1 + maxChildDepth;

        NextDepth = nextDepth;
	}
	
	private const int SELECTION_FRAME_DEPTH_OFFSET = 40;

	private void UpdateVisibleInvisibleStuff()
	{
		// Three cases: the active window covers the whole screen; another shown window does; or
		// none does.
		if(_activeWindow != null && _activeWindow.window.windowParams.wholeScreen)
		{
			ScreenManager.Get.SetVisibleInvisibleStuff(false, false);
		}
		else if(IsWholeScreenInShownWindows())
		{
			ScreenManager.Get.SetVisibleInvisibleStuff(false, true);
		}
		else
		{
			ScreenManager.Get.SetVisibleInvisibleStuff(true, false);
		}
	}
	
	private bool IsWholeScreenInShownWindows()
	{
		for (int i = 0; i < _shownWindows.Count; i++)
		{
			if(_shownWindows[i].windowParams.wholeScreen)
			{
				return true;
			}
		}
		return false;
	}
	
	private void UpdateTutorialDepth(int depth)
	{
		if(!ScreenManager.Get.tutorial.IsShow())
		{
			return;
		}

        ScreenManager.Get.tutorial.GetComponent<UIPanel>().depth = depth;
    }

    private void UpdateSelectionFrameDepth(int depth)
    {
		if(ScreenManager.Get.selectionPanel == null)
		{
			return;
		}
        
        ScreenManager.Get.selectionPanel.depth = depth;
    }
}

/// <summary>
/// Pairs a window with the userData that is later passed to its OnShow.
/// </summary>
public class WindowQueueItem
{
    public BaseWindow2 window;

    public object userData;

	public WindowQueueItem(BaseWindow2 window, object userData)
	{
		this.window = window;
		this.userData = userData;
	}
}

public class WindowQueue
{
	private List<WindowQueueItem> _windows;

    public WindowQueue()
	{
		_windows = new List<WindowQueueItem>();
	}

	/// <summary>
	/// Sorts in place and returns the greatest item. Any already shown window outranks unshown
	/// ones, so a new higher-priority window does not displace a shown one in the same queue.
	/// </summary>
	public WindowQueueItem GetNextWindow()
	{
		if(_windows.Count > 0)
		{
			_windows.Sort(CompareItems);

			return _windows[_windows.Count - 1];
		}

		return null;
	}

	/// <summary>
	/// Ranks by shown state first, then by priority; on a tie it returns 0, and List.Sort is not
	/// stable, so tied items keep no fixed order.
	/// </summary>
	private static int CompareItems(WindowQueueItem item1, WindowQueueItem item2)
	{
		if(item1.window.isShown && !item2.window.isShown)
		{
			return 1;
		}
		
		if(item2.window.isShown && !item1.window.isShown)
		{
			return -1;
		}
		
		if(item1.window.windowParams.priority > item2.window.windowParams.priority)
		{	
			return 1;
		}
		else if(item1.window.windowParams.priority < item2.window.windowParams.priority)
		{	
			return -1;
		}
		
		return 0;
	}

	public void AddWindow(BaseWindow2 window, object userData)
	{
		_windows.Add(new WindowQueueItem(window, userData));
	}

    public void RemoveWindow(BaseWindow2 window)
	{
		// Matches by reference only and removes the first match; a window that is absent is
		// ignored.
		WindowQueueItem item = _windows.Find(item1 => item1.window == window);

		if(item == null)
		{
			return;
		}

		_windows.Remove(item);
	}
	
	public bool IsWindowInQueue(BaseWindow2 window)
	{
		for (int i = 0; i < _windows.Count; i++)
		{
            // Also matches on windowId, so two distinct windows with equal ids count as the same
            // window.
            if (_windows[i].window == window ||
                _windows[i].window.windowParams.windowId == window.windowParams.windowId)
            {
                return true;
            }
		}
		
		return false;
	}

	public int Count
	{
		get { return _windows.Count; }
	}
}
