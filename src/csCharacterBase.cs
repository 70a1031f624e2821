using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Common base of heroes and enemies, so skills can damage either through one call. Each kind
/// overrides SubHp with its own damage handling.
/// </summary>
public class csCharacterBase : csEventReceiver
{
    public virtual void SubHp(int _damage, bool _cri = false, GameObject _obj = null, bool _type = false, bool _knockback = false, float _knockvalue = 0.2f, bool _stun = false, int _plus = 0, float _down = 0f, bool _ignore = false, bool _reflect = false, bool _silence = false, bool _damageUp = false)
    {
    }
}
