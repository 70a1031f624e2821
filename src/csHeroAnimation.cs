/*
 * Switches a hero's sprites frame by frame and fires its Animator triggers. SpriteSetting fills
 * the move and attack sprite lists from a packed resource folder. The frame methods then set the
 * renderer's sprite from those lists, using a separate index for each list. Start methods reset an
 * index to 0 and step methods advance it. The Play methods set Animator triggers and record the
 * state in mState, and the end and timing methods pass control to the hero controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroAnimation : MonoBehaviour {

    public csHeroBase mHeroController;
	public SpriteRenderer mSpriteRenderer;
	public Animator mAnimator;
    public GameObject mEffectPos;

	public string mPackerString = string.Empty;
	public string mMoveString = string.Empty;
	public string mAttackString = string.Empty;

	public float mMoveSpeed = 1;
	public float mAttackSpeed = 1;
	public string mAttackType = string.Empty;
	public int mAttackCount = 0;

	private int mMoveIndex = 1;
	private int mAttackIndex = 1;
	private string mState = string.Empty;

	public List<Sprite> mAttackSprite = new List<Sprite>();
	public List<Sprite> mMoveSprite = new List<Sprite>();

	public bool mPvpHero = false;

	/// <summary>
	/// Loads every sprite under images/PackingImage/ followed by mPackerString. A sprite whose name
	/// contains mMoveString goes into the move list, and one containing mAttackString goes into the
	/// attack list, so a sprite can land in both. Calling this again appends duplicates, and empty
	/// results are only logged.
	/// </summary>
	public void SpriteSetting()
	{
		Sprite[] sprites = Resources.LoadAll<Sprite>("images/PackingImage/" + mPackerString );

		for(int i = 0; i<sprites.Length;i++)
		{
			if(sprites[i].name.Contains(mMoveString))
			{
				mMoveSprite.Add(sprites[i]);
			}
			if(sprites[i].name.Contains(mAttackString))
			{
				mAttackSprite.Add(sprites[i]);
			}
		}

		if(mMoveSprite.Count == 0)
		{
			Debug.Log("Sprite Packer Null === " + mPackerString);
			Debug.Log("Sprite Move Null === " + mMoveString);
		}
		if(mAttackSprite.Count == 0)
		{
			Debug.Log("Sprite Attack Null === " + mAttackString);
		}
	}	
	
	public void AnimationSpeed( float _speed )
	{
		mAnimator.speed = _speed;
	}



	
	public void IdleAnimation()
	{
		if(mMoveSprite == null)
		{
			SpriteSetting();
		}
		
		// Idle shows the first move frame, so the move list must not be empty.
		mSpriteRenderer.sprite = mMoveSprite[0];
	}

	public void MoveAnimation()
	{
		mMoveIndex++;
		
		
		if(mMoveSprite == null)
		{
			SpriteSetting();
		}
		
		// Traced from MoveAnimationStart, the index goes 1, 2, 3, 4, and those are the frames
		// shown. At 5 it shows frame 0, and from 6 on it shows index minus one, so 6 shows frame
		// 5.
		int lSpriteCount = mMoveIndex;
	
		if( mMoveIndex >= 5)
		{
			if(mMoveIndex == 5)
			{
				lSpriteCount = 0;
			}
			else
			{
				lSpriteCount--;
			}
		}
		
		mSpriteRenderer.sprite = mMoveSprite[lSpriteCount];
	}

	public void MoveAnimationStart()
	{
		mMoveIndex = 0;
		if(mMoveSprite == null)
		{
			SpriteSetting();
		}
		
		mSpriteRenderer.sprite = mMoveSprite[mMoveIndex];
	}
	
	public void MoveAnimationEnd()
	{
		mState = "MoveEnd";
		mMoveIndex = 0;
		if(mMoveSprite == null)
		{
			SpriteSetting();
		}
		
		mSpriteRenderer.sprite = mMoveSprite[mMoveIndex];
	}



	public void AttackAnimationStart()
	{
		mAttackIndex = 0;
		
		if(mAttackSprite == null)
		{
			SpriteSetting();
		}
		mSpriteRenderer.sprite = mAttackSprite[mAttackIndex];
	}

	public void AttackAnimation()
	{
		mAttackIndex++;
		
		if(mAttackSprite == null)
		{
			SpriteSetting();
		}
		
		// Once the index passes the last frame the sprite stops changing, and the final frame
		// stays until AttackAnimationEnd.
		if(mAttackSprite.Count > mAttackIndex)
		{
			mSpriteRenderer.sprite = mAttackSprite[mAttackIndex];
		}
		
	}
	
	public void AttackAnimationEnd()
	{
		if(mAttackSprite == null)
		{
			SpriteSetting();
		}
		
		// Resets to the first attack frame before the controller is told the attack ended.
		mSpriteRenderer.sprite = mAttackSprite[0];
		
		mHeroController.AttackEnd();
	}
	
	
	
	public void AttackTiming( )
	{
		mHeroController.AttackTiming();
	}


	public void PlayMove()
	{
		if(mState != "Move")
		{
			// The trigger is not fired again when the state is already Move or the base layer is
			// already playing CharacterImage_Move.
			if(mAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.CharacterImage_Move"))
			{
			mState = "Move";
				mAnimator.SetTrigger("Move");
			}
		}
	}

	public void PlayAttack()
	{
		mState = "Attack";
		// The trigger name comes from mAttackType.
		mAnimator.SetTrigger(mAttackType);
	}
	
	public void DieEnd()
	{
		mHeroController.HeroDestroy();
	}

	public void PlayIdel()
	{
		mState = "Idle";
		mAnimator.SetTrigger("Idle");
	}


    public void SueAttackEffect()
    {
        // Only hero key Hero_69 spawns this effect. It is parented to mEffectPos with unit scale
        // and zero offset, and turned 180 degrees on Y when mCurrentDir is false.
        if (mHeroController != null && mHeroController.mHeroKey == "Hero_69")
        {
            GameObject _effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_SueAtk", string.Empty);
            _effect.transform.parent = mEffectPos.transform;
            _effect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _effect.transform.localPosition = Vector3.zero;

            if (mHeroController.mCurrentDir)
            {
                _effect.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            }
            else
            {
                _effect.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            }
        }
    }

	public void PvpSetting()
	{
		// Starts the controller's update only for heroes flagged as PVP.
		if(mPvpHero == true)
		{
			mHeroController.StartUpdate();
		}
	}


}
