using UnityEngine;

/// <summary>
/// Banner shown when a boss gets ready to cast its skill; the caster sets both sprites to the
/// boss icon.
/// </summary>
public class csBossSkillEffect : MonoBehaviour
{
	public UISprite mBossSprite;
	public UISprite mBossSprite_1;
}
