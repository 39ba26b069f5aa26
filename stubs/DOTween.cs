// Stand-in for the DOTween animation library: the DOTweenAnimation component and DOLocalMoveX,
// which moves a transform's local x over frames. Plain code written for this project.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour { }

    public static class ShortcutExtensions
    {
        public static void DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Engine.Run(MoveX(target, endValue, duration), null);

        static IEnumerator MoveX(Transform target, float endValue, float duration)
        {
            float start = target.localPosition.x;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                target.localPosition = new Vector3(Mathf.Lerp(start, endValue, t / duration), target.localPosition.y, target.localPosition.z);
                yield return null;
            }
            target.localPosition = new Vector3(endValue, target.localPosition.y, target.localPosition.z);
        }
    }
}
