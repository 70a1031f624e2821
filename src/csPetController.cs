/*
 * Reads purchase and equip flags for three pet slots from csPlayerSecure and spawns a single pet
 * from the "char/PetBase" prefab for an equipped slot. The slot number is handed to the pet's
 * csPetMoveController, where storage slot i becomes pet index i+1. RefreshPet runs at Start.
 * SettingPetIndex switches the shown pet or spawns one if none exists, and DeletePet destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class csPetController : MonoBehaviour
{
    public GameObject mPetObj;
    csPetMoveController mPetMoveController;

    private string mSelectPet = string.Empty;

    void Start()
    {
        RefreshPet();
    }

    public void RefreshPet()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Keys are built as "Pet_<i>_BuyState". A slot that is not bought has its equip flag
            // forced to "N".
            string _buyState = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_BuyState");
            if(_buyState == "Y")
            {
                string _equipState = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");
                if(_equipState == "Y")
                {
                    // If several slots are equipped, later slots overwrite mSelectPet, but the pet
                    // is created only once, from the value at that moment.
                    mSelectPet = (i+1).ToString();
                    if(mPetObj == null)
                    {
                        CreatePet();
                    }
                }
            }
            else
            {
                csPlayerSecure.GetInstance().SetString("Pet_" + i.ToString() + "_EquipState", "N");
            }
        }
    }

    void CreatePet()
    {
        mPetObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/PetBase", string.Empty);
        mPetObj.transform.position = new Vector3(0f, 0f, 0f);
        mPetMoveController = mPetObj.GetComponent<csPetMoveController>();
        // Sprites must be loaded here before MoveAnimation looks them up by index.
        mPetMoveController.PetImageSetting();
        mPetMoveController.mPetIndex = mSelectPet;
        mPetMoveController.mIsPlay = true;
    }

    public void DeletePet()
    {
        if(mPetObj != null)
        {
            mSelectPet = "0";
            Destroy(mPetObj);
        }
    }

    public void SettingPetIndex(string _index)
    {
        mSelectPet = _index;

        if (mPetObj != null)
        {
            // The new index takes effect on the next MoveAnimation call.
            mPetMoveController.mPetIndex = mSelectPet;
        }
        else
        {
            CreatePet();
        }
    }
}
