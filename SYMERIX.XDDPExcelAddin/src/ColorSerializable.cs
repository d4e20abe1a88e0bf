/*
 * Keeps a System.Drawing color as four public bytes so it can be serialized, and rebuilds the
 * Color from them; equality compares those bytes one by one.
 */
using System;
using System.Drawing;

namespace SYMERIX.XDDPExcelAddin
{
    [Serializable]
    public class ColorSerializable
    {
        /// <summary>
        /// Bytes are held in A, R, G, B order, and SetColor and GetColor both rely on it.
        /// </summary>
        public byte[] _color = new byte[4];

        public void SetColor(Color color)
        {
            _color[0] = color.A;
            _color[1] = color.R;
            _color[2] = color.G;
            _color[3] = color.B;
        }

        public Color GetColor()
        {
            return Color.FromArgb(_color[0], _color[1], _color[2], _color[3]);
        }

        /// <summary>
        /// Both null or the same instance are equal, and exactly one null is unequal; otherwise two
        /// separate instances set from the same color compare equal.
        /// </summary>
        public static bool operator ==(ColorSerializable c1, ColorSerializable c2)
        {
            if (ReferenceEquals(c1, c2))
            {
                return true;
            }
            if (ReferenceEquals(c1, null) || ReferenceEquals(c2, null))
            {
                return false;
            }
            var length = c1._color.Length;
            for (var i = 0; i < length; i++)
            {
                if (c1._color[i] != c2._color[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(ColorSerializable c1, ColorSerializable c2) => !(c1 == c2);
    }
}
