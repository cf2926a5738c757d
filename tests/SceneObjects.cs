using UnityEngine;
using UnityEngine.UI;

// The scene objects several test areas build alike: the level's hub objects, T with its camera rig, the menu bar.
static class SceneObjects
{
	// The level scene's hub objects: AppMaster and the SceneController.
	internal static SceneController Scene()
	{
		new GameObject("AppMaster").AddComponent<AppMaster>();
		return new GameObject("SceneController").AddComponent<SceneController>();
	}

	// A camera tagged MainCamera, as Camera.main finds it.
	internal static Camera MainCamera()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		return cam.AddComponent<Camera>();
	}

	// An empty object placed under parent at its origin.
	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// A UI object with a RectTransform and the component T (the RectTransform itself when T is one).
	internal static T Ui<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// T as its prefab holds it (only what TController reads), tagged Player, and the camera rig that follows it, both at the origin.
	internal static TController Player(SceneController sc)
	{
		GameObject t = new GameObject("T");
		t.SetActive(false);
		t.tag = "Player";
		t.AddComponent<Rigidbody>();
		TController tc = t.AddComponent<TController>();
		tc.tSettings = t.AddComponent<TControllerSettings>();
		tc.mySkinnedMeshRenderer = Child(t, "Body").AddComponent<SkinnedMeshRenderer>();
		tc.mySkinnedMeshRenderer.sharedMesh = new Mesh { vertices = new Vector3[] { Vector3.zero, Vector3.up } };
		tc.foldMesh = new Mesh { vertices = new Vector3[] { Vector3.zero, Vector3.zero } };
		GameObject folded = Child(t, "Folded");
		tc.foldedMeshFilter = folded.AddComponent<MeshFilter>();
		tc.foldedMeshRenderer = folded.AddComponent<MeshRenderer>();
		GameObject animator = Child(t, "Animator");
		animator.AddComponent<Animation>();
		tc.tAnimator = animator.AddComponent<TAnimator>();
		tc.shreadController = t.AddComponent<ShreadController>();
		tc.shreadController.shreads = new Transform[0];
		tc.facialElementsTransform = Child(t, "Face").transform;
		tc.standingTouchCollider = t.AddComponent<BoxCollider>();
		tc.standingTouchCollider.center = new Vector3(0f, 0.6f, 0f);
		tc.standingTouchCollider.size = new Vector3(0.6f, 1.2f, 0.2f);
		tc.rollingTouchCollider = Child(t, "Roll").AddComponent<SphereCollider>();
		tc.glasses = Child(t, "Glasses");
		tc.glasses.AddComponent<MeshRenderer>();
		sc.tController = tc;

		GameObject rig = new GameObject("Cam Rig");
		rig.SetActive(false);
		CamControlParented cam = rig.AddComponent<CamControlParented>();
		cam.camSettings = rig.AddComponent<CamControlParentedSettings>();
		cam.camTransMaxDistance = Child(rig, "camTransMaxDistance").transform;
		GameObject actual = Child(cam.camTransMaxDistance.gameObject, "camTransActual");
		actual.tag = "MainCamera";
		cam.camTransActual = actual.transform;
		cam.cam = actual.AddComponent<Camera>();
		sc.camControl = cam;

		rig.SetActive(true);
		t.SetActive(true);
		return tc;
	}

	// The level's canvas and menu bar (built by SceneController.Start) with the glasses and grenade abilities, the save icon and the overlay the glasses show.
	internal static MenuBar Menu(SceneController sc)
	{
		sc.uiCanvas = Ui<UiCanvas>("UiCanvas");
		sc.uiCanvas.abilitiesHolder = Ui<RectTransform>("Abilities");
		sc.uiCanvas.blackBorderTop = Ui<RectTransform>("BlackBorderTop").gameObject;
		sc.uiCanvas.blackBorderBottom = Ui<RectTransform>("BlackBorderBottom").gameObject;
		sc.uiCanvas.codeHolder = Ui<RectTransform>("CodeHolder");
		sc.uiCanvas.menuCloser = Ui<Ui_MenuCloser>("MenuCloser");
		sc.uiCanvas.menuCloser.gameObject.AddComponent<Button>();
		GameObject menuGo = new GameObject("MenuBar");
		menuGo.SetActive(false);
		MenuBar menu = menuGo.AddComponent<MenuBar>();
		menuGo.AddComponent<GlassesLogic>();
		menu.settingsButton = Ui<Button>("Settings");
		menu.matrixButton = Ui<Button>("Matrix");
		menu.eSectionButton = Ui<Button>("ESection");
		menu.eventLogButton = Ui<Button>("EventLog");
		menu.mapButton = Ui<Button>("Map");
		menu.worldMapButton = Ui<Button>("WorldMap");
		menu.grenadeButton = Ui<Button>("Grenade");
		menu.glassesButton = Ui<Button>("Glasses");
		menu.topImage = Ui<RectTransform>("Top").gameObject;
		menu.ferritCounter = Ui<RectTransform>("FerritCounter").gameObject;
		menuGo.SetActive(true);
		sc.uiMenu = menu;
		sc.uiSaveIcon = Ui<SaveIcon>("SaveIcon");
		sc.uiSaveIcon.icon = sc.uiSaveIcon.gameObject.AddComponent<Image>();
		sc.uiOverlay = Ui<Overlay>("Overlay");
		sc.uiOverlay.rectScreenScale = Ui<RectTransform>("ScreenScale");
		sc.uiOverlay.Glasses = Ui<RectTransform>("Glasses Overlay").gameObject;
		return menu;
	}
}
