/*
 * Static DOTween helpers that pop a transform in or out with a linear scale tween. ScaleShow sets
 * the given start scale, activates the object and grows it to 1; ScaleHide starts at 1, shrinks to
 * the given scale and deactivates the object when the tween ends.
 */
using DG.Tweening;
using UnityEngine;

public class AnimateTool {
  	public static void ScaleShow(Transform form, float time, float scale) {
  	  form.localScale = new Vector3(scale, scale, 1.0f);
  	  form.gameObject.SetActive(true);
  	  Tweener tweener = form.DOScale(1.0f, time);
  	  tweener.SetEase(Ease.Linear);  // 这个应该是动画曲线
  	  tweener.onComplete = delegate () {}; // 结束后消息
    }

  	public static void ScaleHide(Transform form, float time, float scale) {
  	  form.localScale = new Vector3(1.0f, 1.0f, 1.0f);
  	  Tweener tweener = form.DOScale(scale, time);
  	  tweener.SetEase(Ease.Linear);
  	  // Deactivation waits for completion so the shrink stays visible to the end.
  	  tweener.onComplete = delegate () {
                            	form.gameObject.SetActive(false);
                          	};
    }
};
