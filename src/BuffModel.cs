/*
 * Holds buffs as BuffData entries keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffModel : MonoBehaviour
{
    public Dictionary<string, BuffData> buffs = new Dictionary<string, BuffData>();
}
