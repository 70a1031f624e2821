using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hero resting in the house (char/HouseHeroBase). It walks to random spots between x -0.8 and
/// 0.8, showing its move frames from the sprite packer, and waits a moment at each spot.
/// </summary>
public class csHouseHeroController : MonoBehaviour
{
	public csHouseController mHouseContoller;
	public Camera mMainCam;
	public Camera mUiCam;
	public SpriteRenderer mSpriteRenderer;

	public int mHouseIndex;
	public string mClass = string.Empty;
	public string mImageIndex = string.Empty;
	public string mIconName = string.Empty;
	public string mPackerString = string.Empty;

	public float mMoveSpeed = 0.2f;
	public float mFrameTime = 0.1f;

	private List<Sprite> mMoveSprite = new List<Sprite>();
	private Vector3 mTargetPos = Vector3.zero;
	private bool mMoveState = false;
	private int mFrameIndex = 0;
	private float mFrameTimer = 0f;

	/// <summary>
	/// The spawner sets the fields right after creating the object, so the frames are loaded here.
	/// Frame names hold "chara_<class>_move_<ImageIndex>_", like the battle heroes.
	/// </summary>
	void Start()
	{
		string moveString = "chara_" + mClass.ToLower() + "_move_" + mImageIndex + "_";
		Sprite[] sprites = Resources.LoadAll<Sprite>("images/PackingImage/" + mPackerString);
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i].name.Contains(moveString))
			{
				mMoveSprite.Add(sprites[i]);
			}
		}
		if (mMoveSprite.Count > 0)
		{
			mSpriteRenderer.sprite = mMoveSprite[0];
		}
		Invoke("MoveStart", Random.Range(1f, 3f));
	}

	void MoveStart()
	{
		mTargetPos = new Vector3(Random.Range(-0.8f, 0.8f), transform.position.y, 0f);
		// The sprite faces right; walking left flips it.
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		if (mTargetPos.x < transform.position.x)
		{
			scale.x = -scale.x;
		}
		transform.localScale = scale;
		mMoveState = true;
	}

	void Update()
	{
		if (!mMoveState)
		{
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, mTargetPos, Time.deltaTime * mMoveSpeed);

		if (mMoveSprite.Count > 0)
		{
			mFrameTimer += Time.deltaTime;
			if (mFrameTimer >= mFrameTime)
			{
				mFrameTimer = 0f;
				mFrameIndex = (mFrameIndex + 1) % mMoveSprite.Count;
				mSpriteRenderer.sprite = mMoveSprite[mFrameIndex];
			}
		}

		if (Vector3.Distance(transform.position, mTargetPos) < 0.01f)
		{
			mMoveState = false;
			mFrameIndex = 0;
			if (mMoveSprite.Count > 0)
			{
				mSpriteRenderer.sprite = mMoveSprite[0];
			}
			Invoke("MoveStart", Random.Range(2f, 5f));
		}
	}
}
