/*
 * Waits until a chosen menu of the scene's uiMenu is open, then sends finishEvent and finishes.
 * OnEnter caches the menu bar. OnUpdate runs each frame and treats a specific menu as open once
 * its view field passes Unity's implicit bool test. NONE instead waits for any menu, through
 * AnyActiveMenu.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// waits for the menu to open and then sends an event
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("waits for the menu to open and then sends an event")]
	public class WELVANIX_Ui_MenuOpened : FsmStateAction
	{
        [Tooltip("Use if you want a specific event to be send when the menu is opened, otherwise it will just send the FINISHED event")]
        public FsmEvent finishEvent;

        /// <summary>
        /// NONE is the first value, so it is the default, and it means any open menu.
        /// WELVANIX_Ui_MenuClosed uses ALL in that position, meaning all menus closed.
        /// </summary>
        public enum MenuTypes
        {
            NONE,
            SETTINGS,
            MATRIX,
            E_SECTION,
            EVENTLOG,
            MAP,
            COLLECTABLE,
            ENTERCODE,
            WORLDMAP,
            STORYSET,
        }

        public MenuTypes menuToCheckFor;

        private MenuBar mBar;

		public override void OnEnter()
		{
            // Cached once, so a uiMenu that appears later is never picked up by this action.
            mBar = SceneController.Instance.uiMenu;
            
            return;
        }

        public override void OnUpdate()
        {
            // A menu that is already open on entry satisfies its branch, so the action finishes on
            // the first update.
            if (menuToCheckFor == MenuTypes.NONE)
            {
                if (mBar != null)
                {
                    // Any open menu counts, including one opened before this state began.
                    if (mBar.AnyActiveMenu())
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
                else
                {
                    // Only the NONE case logs a missing uiMenu, and it logs every frame while the
                    // action runs. The specific cases wait silently.
                    Debug.Log("No uiMenu in scene!");
                }
            }
            else if (menuToCheckFor == MenuTypes.SETTINGS)
            {
                if (mBar != null)
                {
                    // Implicit bool conversion is false both for a null reference and for a
                    // destroyed Unity object, so a torn-down view does not count as open.
                    if (mBar.settingsView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.MATRIX)
            {
                if (mBar != null)
                {
                    if (mBar.matrixView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.E_SECTION)
            {
                if (mBar != null)
                {
                    if (mBar.eSectionView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.EVENTLOG)
            {
                if (mBar != null)
                {
                    if (mBar.eventLogView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.MAP)
            {
                if (mBar != null)
                {
                    if (mBar.mapView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.COLLECTABLE)
            {
                if (mBar != null)
                {
                    if (mBar.collectableView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.ENTERCODE)
            {
                if (mBar != null)
                {
                    if (mBar.enterCodeView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
            else if (menuToCheckFor == MenuTypes.WORLDMAP)
            {
                if (mBar != null)
                {
                    if (mBar.worldMapView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                
                }
            }
            else if (menuToCheckFor == MenuTypes.STORYSET)
            {
                if (mBar != null)
                {
                    if (mBar.storySetView)
                    {
                        Fsm.Event(finishEvent);
                        Finish();
                    }
                }
            }
        }
	}
}
