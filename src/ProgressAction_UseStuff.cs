/*
 * Progress action that triggers a menu ability and then saves abilities.
 */
using UnityEngine;

public class ProgressAction_UseStuff : ProgressAction
{
    public enum STUFF
    {
        GRENADES,
        GLASSES
    }

    public STUFF stuff;
    public bool on = false;

    public override void Perform () 
    {
        SceneController sC = SceneController.Instance;

        // GLASSES passes on to ToggleGlassesState, but GRENADES ignores it and always calls
        // UseGrenade.
        switch( stuff )
        {
            case STUFF.GLASSES:
                sC.uiMenu.GlassesLogic.ToggleGlassesState( on );
                break;
            case STUFF.GRENADES:
                sC.uiMenu.UseGrenade();
                break;
        }

        // Runs after either case, and also when stuff matches neither, so abilities are saved
        // every time the action performs.
        AppProgressionManager.SaveAbilities();

        base.Perform ();
    }
    
    public override ProgressAction GetCopy()
    {
        ProgressAction_UseStuff copy = base.GetCopy() as ProgressAction_UseStuff;
        copy.stuff = stuff;
        copy.on = on;
        return copy;
    }
}
