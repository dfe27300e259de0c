/*
 * Shifts a UI object's local position once at startup by per-aspect-ratio offsets set in the
 * inspector: Y offsets come from AdjustSettings and X offsets from AdjustSettings2. Awake copies
 * both arrays into lookup tables. Start then sorts the current screen into an eAspectRatio and
 * adds the matching offsets to localPosition. The static ratio helpers are also called by the
 * marker manager to pick its layout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// 비율 맞는 디바이스에 맞게 X/Y축 포지션 조정
    /// </summary>
    public class UIAspectAdjuster : MonoBehaviour
    {
        public AspectPosYAdjustData[] AdjustSettings;
        public AspectPosXAdjustData[] AdjustSettings2;

        /// <summary>
        /// Ratio-to-Y-offset table filled from AdjustSettings in Awake; adjustDataTable2 holds the
        /// X offsets from AdjustSettings2.
        /// </summary>
        private Dictionary<eAspectRatio, float> adjustDataTable;
        private Dictionary<eAspectRatio, float> adjustDataTable2;
        /// <summary>
        /// Maps a ratio to width divided by height, e.g. ratio16_10 gives 1.6; any value without a
        /// case, including Unknown, yields 1.
        /// </summary>
        public static float GetAspectRatio(eAspectRatio inRatio)
        {
            switch (inRatio)
            {
                case eAspectRatio.ratio16_9:
                    return 16.0f / 9.0f;
                case eAspectRatio.ratio16_10:
                    return 16.0f / 10.0f;
                case eAspectRatio.ratio4_3:
                    return 4.0f / 3.0f;
                case eAspectRatio.ratio2_1:
                    return 2.0f;
            }

            return 1f;
        }

        /// <summary>
        /// 현재 비율 뽑기
        /// </summary>
        public static eAspectRatio GetAspectRatio()
        {
            // Width over height of the current screen; 1920x1080 gives about 1.778.
            float TargetAspect = (float)Screen.width / (float)Screen.height;
            float TargetDiff = 0f;

            // Casts each index from zero up to the number of enum names into eAspectRatio, so it
            // relies on the values being numbered from zero without gaps; the first ratio within
            // tolerance wins.
            for (int i = 0; i < System.Enum.GetNames(typeof(eAspectRatio)).Length; ++i)
            {
                eAspectRatio TargetAspectRatio = (eAspectRatio)i;

                if (eAspectRatio.Unknown == TargetAspectRatio)
                    continue;

                float CheckRangeValue = 0f;

                // 2:1 gets a wider tolerance of 0.2, so a 2340x1080 screen (about 2.167, 0.167
                // away from 2.0) still matches; other ratios need a gap under 0.05, so 16:10's 1.6
                // never matches 16:9's 1.778.
                if (eAspectRatio.ratio2_1 == TargetAspectRatio)
                    CheckRangeValue = 0.2f;
                else
                    CheckRangeValue = 0.05f;


                TargetDiff = Mathf.Abs(TargetAspect - GetAspectRatio(TargetAspectRatio));

                if (TargetDiff < CheckRangeValue)
                {
                    return TargetAspectRatio;
                }
            }

            // Returned when no ratio is close enough; Unknown is then looked up in the tables like
            // any other key.
            return eAspectRatio.Unknown;
        }

        /// <summary>
        /// Returns 0 for a ratio with no entry.
        /// </summary>
        private float GetAdjustValue(eAspectRatio inRatio)
        {
            if (adjustDataTable.ContainsKey(inRatio))
                return adjustDataTable[inRatio];

            return 0f;
        }

        private float GetAdjustValue2(eAspectRatio inRatio)
        {
            if (adjustDataTable2.ContainsKey(inRatio))
                return adjustDataTable2[inRatio];

            return 0f;
        }

        /// <summary>
        /// Adds to the current localPosition rather than setting it, so each call shifts the object
        /// again; Start calls it once. A ratio without an entry leaves the object untouched.
        /// </summary>
        private void Adjust(eAspectRatio inRatio)
        {
            if (!adjustDataTable.ContainsKey(inRatio))
                return;

            Vector3 TargetPos = transform.localPosition;
            TargetPos.y += GetAdjustValue(inRatio);

            transform.localPosition = TargetPos;
        }

        private void Adjust2(eAspectRatio inRatio)
        {
            if (!adjustDataTable2.ContainsKey(inRatio))
                return;

            Vector3 TargetPos = transform.localPosition;
            TargetPos.x += GetAdjustValue2(inRatio);

            transform.localPosition = TargetPos;
        }

        /// <summary>
        /// Each AspectRatio may appear only once in AdjustSettings, since Dictionary.Add throws on
        /// a repeated key; the same holds for AdjustSettings2 in BuildData2.
        /// </summary>
        void BuildData()
        {
            if (null == adjustDataTable)
                adjustDataTable = new Dictionary<eAspectRatio, float>();

            for (int i = 0; i < AdjustSettings.Length; ++i)
            {
                adjustDataTable.Add(AdjustSettings[i].AspectRatio, AdjustSettings[i].AddPosYValue);
            }
        }

        void BuildData2()
        {
            if (null == adjustDataTable2)
                adjustDataTable2 = new Dictionary<eAspectRatio, float>();

            for (int i = 0; i < AdjustSettings2.Length; ++i)
            {
                adjustDataTable2.Add(AdjustSettings2[i].AspectRatio, AdjustSettings2[i].AddPosXValue);
            }
        }

        
        
        /// <summary>
        /// The tables are built in Awake so they exist before Start applies the offsets.
        /// </summary>
        void Awake()
        {
            BuildData();
            BuildData2();
        }

        void Start()
        {
            Adjust(GetAspectRatio());
            Adjust2(GetAspectRatio());
        }
    }
}
