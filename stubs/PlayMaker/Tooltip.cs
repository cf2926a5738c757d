// Stand-in for PlayMaker: settles [Tooltip] where a global-namespace file imports both UnityEngine and HutongGames.PlayMaker.
// A using alias wins over the two imported namespaces, so those fields get Unity's Tooltip, as on any MonoBehaviour;
// code inside namespace HutongGames.PlayMaker(.Actions) still finds PlayMaker's own TooltipAttribute first.
global using TooltipAttribute = UnityEngine.TooltipAttribute;
