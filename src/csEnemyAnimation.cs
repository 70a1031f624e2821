using UnityEngine;

/// <summary>
/// Sprite-sheet animator of an enemy: csHeroAnimation with the enemy's own state, an attack
/// trigger "Attack_&lt;AttackCount&gt;" from the Monster table, and its animation events sent to
/// the enemy (mEnemyController) instead of a hero.
/// </summary>
public class csEnemyAnimation : csHeroAnimation
{
	public csEnemyBase mEnemyController;
	public string mState = string.Empty;

	public new void PlayMove()
	{
		if(mState != "Move")
		{
			mState = "Move";
			mAnimator.SetTrigger("Move");
		}
	}

	public void PlayAttack(string _attackCount)
	{
		mState = "Attack";
		mAnimator.SetTrigger("Attack_" + _attackCount);
	}

	public new void AttackTiming()
	{
		mEnemyController.AttackTiming();
	}

	public new void AttackAnimationEnd()
	{
		mEnemyController.AttackEnd();
	}

	public new void DieEnd()
	{
		mEnemyController.EnemyDestroy();
	}
}
