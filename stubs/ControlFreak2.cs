// Stand-in for the Control Freak 2 input asset: only the key query that the scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>
    /// Input queries; a key is down while the host holds it in heldKeys.
    /// </summary>
    public static class CF2Input
    {
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return heldKeys.Contains(key);
        }
    }
}
