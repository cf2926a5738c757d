// Stand-in for PlayMaker (HutongGames.Extensions): imported by four actions, nothing in it is used.
namespace HutongGames.Extensions { }
