/*
 * Wanders a pet left and right toward random x targets and swaps its sprite frames.
 * PetImageSetting must first fill a dictionary with sprites whose names contain "pet_ss_move_".
 * MoveAnimation then builds lookup keys from mPetIndex and a two-digit frame number. Update moves
 * the pet only while mIsPlay is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class csPetMoveController : MonoBehaviour
{
    public SpriteRenderer mSpriteRenderer;

    private int mMoveIndex = 0;

    public string mPetIndex = "1";

    public bool mIsPlay = false;

    Vector3 mMoveRandomPos = Vector3.zero;

    private Dictionary<string, Sprite> mPetImage = new Dictionary<string, Sprite>();

    void Update()
    {
        if(mIsPlay)
        {
            MoveToRandom();
        }
    }

    public void PetImageSetting()
    {
        Sprite[] _monsterIconSpriteArray = Resources.LoadAll<Sprite>("images/PackingImage/MonsterSprite_02");

        for (int i = 0; i < _monsterIconSpriteArray.Length; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated name, so a second call on the
            // same instance fails.
            if(_monsterIconSpriteArray[i].name.Contains("pet_ss_move_"))
                mPetImage.Add(_monsterIconSpriteArray[i].name, _monsterIconSpriteArray[i]);
        }

    }

    public void MoveAnimation()
    {
        mMoveIndex++;

        string index = "01";

        // The counter gives frames "01" to "06". The seventh call shows "01" and resets to 0, so
        // the eighth call shows "01" again.
        if (mMoveIndex == 7)
        {
            index = "01";
            mMoveIndex = 0;
        }
        else
        {
            index = mMoveIndex.ToString();
        }

        if (index.Length == 1)
        {
            index = "0" + index;
        }

        // For example, mPetIndex "2" with frame 3 gives "pet_ss_move_2_03". A missing key throws
        // KeyNotFoundException.
        Sprite _sprite = mPetImage["pet_ss_move_" + mPetIndex + "_" + index];

        mSpriteRenderer.sprite = _sprite;
    }

    void MoveToRandom()
    {
        // Vector3.zero marks "no target". A new x is drawn in [-1.4, 1.4] while the current y is
        // kept.
        if(mMoveRandomPos == Vector3.zero)
        {
            float _randomX = Random.Range(-1.4f, 1.4f);
            mMoveRandomPos = new Vector3(_randomX, transform.position.y, 0f);
        }


        // Faces right when the target is to the right, otherwise flips 180 degrees around y.
        if (mMoveRandomPos.x > transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }

        // The pet moves at 0.1 units per second.
        Vector2 _pos = Vector2.MoveTowards(new Vector3(transform.position.x, transform.position.y), mMoveRandomPos, Time.deltaTime * 0.1f);
        transform.position = new Vector3(_pos.x, _pos.y, 0f);

        float _dir = Vector2.Distance(transform.position, mMoveRandomPos);

        // Clearing the target makes the next frame pick a new one.
        if(_dir < 0.01f)
        {
            mMoveRandomPos = Vector3.zero;
        }
    }
}
