/*
 * Unlocks one ability on AppMaster chosen by the STUFF value. Abilities are saved only when
 * AppProgressionManager.CanSave(true) allows it.
 */
using UnityEngine;

public class ProgressAction_GiveStuff : ProgressAction {

	public enum STUFF
	{
		GRENADES,
		GLASSES,
		WORLDMAP,
		FASTFLYING
	}

	public STUFF stuff;

	public override void Perform ()
	{
		AppMaster app = AppMaster.Instance;

		switch (stuff)
		{
		case STUFF.GLASSES:
			app.HasGlasses = true;
			break;
		case STUFF.GRENADES:
			app.HasGrenade = true;
			break;
		case STUFF.WORLDMAP:
			app.HasWorldMap = true;
			break;
		case STUFF.FASTFLYING:
			app.HasFastFlying = true;
			break;
		// Every enum member has its own case, so default is reached only by a value cast from
		// outside the four.
		default:
			break;
		}

		if (AppProgressionManager.CanSave(true)) {
			AppProgressionManager.SaveAbilities();
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_GiveStuff pagrenade = base.GetCopy() as ProgressAction_GiveStuff;
		
		pagrenade.stuff = stuff;
		
		return pagrenade;
	}
}
