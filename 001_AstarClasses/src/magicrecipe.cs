using UnityEngine;

public class MagicRecipe
{
    //결과물의 product ID
    public int   productId;
    //결과물 만드는 재료1
    public	GeneralItem	seed1;
    //결과물 만드는 재료2
    public	GeneralItem	seed2;
    //결과물 만드는 재료3
    public	GeneralItem	seed3;

    //재료가 현재 몇개있는지 확인해서 섞기가 가능한지 불가능한지를 체크함.
    public bool ShakeEnaled { 
        get 
        {
            InvItem item = null;
            item = MagicsInventory.instance.GetInvItem(seed1.iid);
            if (item.budget == 0) {
                return false;
            }

            item = MagicsInventory.instance.GetInvItem(seed2.iid);
            if (item.budget == 0) {
                return false;
            }

            item = MagicsInventory.instance.GetInvItem(seed3.iid);
            if (item.budget == 0) {
                return false;
            }

            return MagicsInventory.instance.IsExistRecipe(productId);

        } }
}
