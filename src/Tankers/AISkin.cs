/*
 * Serializable holder of a single sprite for skin lists edited in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Tankers
{
    [Serializable]
    public class AISkin
    {
        public Sprite skin;
    }
}
