using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Plays the board's effects. The merge effect is a pooled copy of the MergeEffect prefab, whose
    /// AutoRecycleGameObject returns it to the pool after a moment.
    /// </summary>
    public class EffectControl : TMonoSingleton<EffectControl>
    {
        private const string MERGE_EFFECT = "MergeEffect";

        private ResLoader m_Loader;

        public void PlayMergeEffect(Vector3 pos, float scale)
        {
            // The pool is made on the first merge.
            if (m_Loader == null)
            {
                m_Loader = ResLoader.Allocate(GetType().ToString());
                TMonoSingleton<GameObjectPoolMgr>.S.AddPool(MERGE_EFFECT, m_Loader.LoadSync<GameObject>(MERGE_EFFECT), 20, 5);
            }
            var go = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(MERGE_EFFECT);
            go.transform.position = pos;
            go.transform.localScale = Vector3.one * scale;
        }
    }
}
