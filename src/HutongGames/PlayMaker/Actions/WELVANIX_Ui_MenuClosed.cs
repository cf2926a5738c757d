/*
 * Waits until a chosen menu of the scene's uiMenu is closed, then sends finishEvent and finishes.
 * OnEnter caches the menu bar once. OnUpdate then runs every frame and treats a null view field as
 * closed. For ALL, it instead asks the menu bar whether any menu is still active. When no uiMenu
 * was found, the action keeps returning and never finishes on its own.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// waits for the menu to close and then sends an event
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("waits for the menu to close and then sends an event")]
	public class WELVANIX_Ui_MenuClosed : FsmStateAction
	{
        [Tooltip("Use if you want a specific event to be send when the menu is closed, otherwise it will just send FINISHED")]
        public FsmEvent finishEvent;

        /// <summary>
        /// ALL is the first value, so it is the default for menuToCheckFor. This enum is separate
        /// from WELVANIX_Ui_MenuOpened.MenuTypes, whose first value is NONE.
        /// </summary>
        public enum MenuTypes
        {
            ALL,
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

        [Tooltip("What menu to check for, if set to ALL it will check if all menus are closed")]
        public MenuTypes menuToCheckFor;

        private MenuBar mBar;

		public override void OnEnter()
		{
            mBar = SceneController.Instance.uiMenu;
                      
        }

        public override void OnUpdate()
        {
            // The menu bar is not looked up again, so a missing one at OnEnter means a silent wait
            // every frame.
            if (mBar == null)
            {
                return;
            }

            if (menuToCheckFor == MenuTypes.ALL)
            {
                // For ALL, AnyActiveMenu returning false is the only test; the individual view
                // fields are not checked.
                if (!mBar.AnyActiveMenu())
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.SETTINGS)
            {
                // Unity's overloaded null comparison makes a destroyed view count as closed here,
                // even while the field still holds it.
                if (mBar.settingsView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.MATRIX)
            {
                // This branch reads the matrix view through SceneController.Instance.uiMenu
                // instead of the cached mBar. The two are the same object unless the scene's
                // uiMenu changed after OnEnter.
                if (SceneController.Instance.uiMenu.matrixView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.E_SECTION)
            {
                if (mBar.eSectionView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.EVENTLOG)
            {
                if (mBar.eventLogView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.MAP)
            {
                if (mBar.mapView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.COLLECTABLE)
            {
                if (mBar.collectableView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.ENTERCODE)
            {
                if (mBar.enterCodeView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.WORLDMAP)
            {
                if (mBar.worldMapView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
            else if (menuToCheckFor == MenuTypes.STORYSET)
            {
                if (mBar.storySetView == null)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }
        }
	}
}
