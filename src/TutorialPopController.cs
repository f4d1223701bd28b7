/*
 * On continue, slides the first child off to the right. When the tween ends, it hides the mask,
 * plays the start sound and deactivates the popup.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialPopController : MonoBehaviour
{
    [SerializeField]
    private GameObject mask_helper;

    public void ContinueBtnClick()
    {
        transform.GetChild(0).DOLocalMoveX(1000, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            mask_helper.SetActive(false);
            PlayManager.Instance.playStartSound();
            gameObject.SetActive(false);
        });
    }
}
