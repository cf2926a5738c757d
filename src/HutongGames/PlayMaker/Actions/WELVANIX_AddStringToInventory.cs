/*
 * Adds the text held in inventoryText as one entry in the scene's inventory when the state is
 * entered, then finishes at once.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("FAdds a string to the inventory.")]
    public class WELVANIX_AddStringToInventory : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmString inventoryText;
        public WELVANIX_AddStringToInventory()
            : base()
        {
        }
        
        public override void Reset()
        {
            // After Reset the field is null, so the action adds nothing until a string is
            // assigned. DoSetStringValue's null check covers that case.
            this.inventoryText = null;
        }
        
        public override void OnEnter()
        {
            this.DoSetStringValue();
            this.Finish();
        }
        
        private void DoSetStringValue()
        {
            if (this.inventoryText == null)
            {
                return;
            }
            // The value is passed on unchanged, including an empty string.
            SceneController.Instance.InventoryInstance.AddEntry(this.inventoryText.Value);
        }
    }
}
