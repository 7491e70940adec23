/*
 * Reads and writes the public fields of AIParam by reflection, in the order GetFields returns
 * them, as a headerless stream of long, int and long[] values in a FileDataBuffer. It loads from a
 * file path, raw bytes or a Resources asset. Evolute randomly nudges about half of the values by
 * up to five percent.
 */
using UnityEngine;
using System.Reflection;

namespace Lockstep
{
    public class AIParam
    {
        public AIParam()
        {
        }

        /// <summary>
        /// Only long, int and long[] fields are written, and other types are skipped. Array lengths
        /// are not stored, so Load must meet arrays already allocated to the same length.
        /// </summary>
        public void Save(string path)
        {
            FileDataBuffer file = new FileDataBuffer();
            file.Initial(path, false);
            FieldInfo[] fields = this.GetType().GetFields();
            for (int i = 0, imax = fields.Length; i < imax; i++)
            {
                FieldInfo field = fields[i];
                if (field.FieldType == typeof(long))
                {
                    file.WriteLong((long)field.GetValue(this));
                }
                else if (field.FieldType == typeof(int))
                {
                    file.WriteInt32((int)field.GetValue(this));
                }
                else if (field.FieldType == typeof(long[]))
                {
                    long[] values = (long[])field.GetValue(this);
                    for (int j = 0, jmax = values.Length; j < jmax; j++)
                    {
                        file.WriteLong(values[j]);
                    }
                }
            }
            file.Close();
        }

        /// <summary>
        /// Reads the per-hero asset; if it is missing, the fields keep their current values.
        /// </summary>
        public void Load(int nHeroID)
        {
            TextAsset file = Resources.Load("Asset/AIParam" + nHeroID) as TextAsset;
            if (file != null)
            {
                FileDataBuffer buffer = new FileDataBuffer();
                buffer.Initial(file.bytes);
                Load(buffer);
                buffer.Close();
                Resources.UnloadAsset(file);
            }
        }

        public void Load(byte[] bytes)
        {
            FileDataBuffer buffer = new FileDataBuffer();
            buffer.Initial(bytes);
            Load(buffer);
            buffer.Close();
        }

        public void Load()
        {
            TextAsset file = Resources.Load("Asset/AIParam") as TextAsset;
            FileDataBuffer buffer = new FileDataBuffer();
            buffer.Initial(file.bytes);
            Load(buffer);
            buffer.Close();
        }

        public void Load(string path)
        {
            FileDataBuffer file = new FileDataBuffer();
            file.Initial(path, true);
            Load(file);
            file.Close();
        }

        /// <summary>
        /// Must walk fields in the same order and types as Save; a long[] is filled in place, so
        /// its current length decides how many values are read.
        /// </summary>
        public void Load(FileDataBuffer file)
        {
            FieldInfo[] fields = this.GetType().GetFields();
            for (int i = 0, imax = fields.Length; i < imax; i++)
            {
                FieldInfo field = fields[i];
                if (field.FieldType == typeof(long))
                {
                    field.SetValue(this, file.ReadLong());
                }
                else if (field.FieldType == typeof(int))
                {
                    field.SetValue(this, file.ReadInt32());
                }
                else if (field.FieldType == typeof(long[]))
                {
                    long[] values = (long[])field.GetValue(this);
                    for (int j = 0, jmax = values.Length; j < jmax; j++)
                    {
                        values[j] = file.ReadLong();
                    }
                }
            }
        }

        /// <summary>
        /// Each value changes with chance 0.5 by a random factor within about five percent. Long
        /// values and long[] elements are multiplied with FixedMath.Mul by FixedMath.One plus
        /// FixedMath.Create of the offset. Int fields are scaled in float and truncated: 6 with
        /// +0.04 gives 6.24, which becomes 6, so small ints often stay the same.
        /// </summary>
        public void Evolute()
        {
            FieldInfo[] fields = this.GetType().GetFields();
            for (int i = 0, imax = fields.Length; i < imax; i++)
            {
                FieldInfo field = fields[i];
                if (field.FieldType == typeof(long))
                {
                    if (Random.RandomRange(0f, 1f) < 0.5)
                    {
                        long value = (long)field.GetValue(this);
                        float rangeValue = Random.RandomRange(-0.05f, 0.05f);
                        field.SetValue(this, FixedMath.Mul(value, (FixedMath.One + FixedMath.Create(rangeValue))));
                    }
                }
                else if (field.FieldType == typeof(int))
                {
                    if (Random.RandomRange(0f, 1f) < 0.5)
                    {
                        long value = (int)field.GetValue(this);
                        float rangeValue = Random.RandomRange(-0.05f, 0.05f);
                        field.SetValue(this, (int)(value * (1.0f + rangeValue)));
                    }
                }
                else if (field.FieldType == typeof(long[]))
                {
                    long[] values = (long[])field.GetValue(this);
                    for (int j = 0, jmax = values.Length; j < jmax; j++)
                    {
                        if (Random.RandomRange(0f, 1f) < 0.5)
                        {
                            long value = values[j];
                            float rangeValue = Random.RandomRange(-0.05f, 0.05f);
                            values[j] = FixedMath.Mul(value, (FixedMath.One + FixedMath.Create(rangeValue)));
                        }
                    }
                }
            }
        }

        [FixedNumber(false, false, 0, FixedMath.One)]
        public long AttackRadio;

        [FrameCount(false)]
        public int AttackDelay = 6;
    }
}
