using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// Makes the loot, gold and exp pop-ups (TCThrowImage) and the flash shown when an item is
    /// picked up. Pop-ups are parented through UIManager.AddThrowImage, not under this window, and
    /// kept in a pool: a pop-up that has closed is reused by the next throw.
    /// </summary>
    public class UIThrowImageMng : UIWindow
    {
        static UIThrowImageMng m_Instance;

        private List<TCThrowImage> m_ThrowImageList = new List<TCThrowImage>();

        /// <summary>
        /// The picked-item flash rises this far while it fades out over m_PickItemTime seconds.
        /// </summary>
        private float m_PickItemRise = 50f;
        private float m_PickItemTime = 1f;

        public static UIThrowImageMng instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = UIManager.Instance.GetUI<UIThrowImageMng>();
                }
                return m_Instance;
            }
        }

        protected override void afterCreate()
        {
            m_Instance = this;
        }

        /// <summary>
        /// pos is the top-left corner of the area the pop-up comes from and size that area's size:
        /// the pop-up starts from its centre and bounces down to its bottom edge.
        /// </summary>
        public void ThrowImage(TCThrowImage.ThrowImageType type, Vector2 pos, Vector2 size, Vector3 targetPos, object param, Color color, TCThrowImage.OnFinishDelegate onFinish, bool autoPicked)
        {
            TCThrowImage image = GetFreeImage();
            Vector2 center = new Vector2(pos.x + size.x * 0.5f, pos.y - size.y * 0.5f);
            image.Play(type, center, targetPos, param, color, size.y * 0.5f, onFinish, autoPicked);
        }

        /// <summary>
        /// Shows the picked item's icon on the picked background at pos; it rises, fades and is
        /// destroyed.
        /// </summary>
        public void ThrowPickItemImage(TCItemInstance item, Vector2 pos)
        {
            if (item == null)
            {
                return;
            }
            GameObject go = new GameObject();
            go.name = "PickItemImage";
            Image bg = go.AddComponent<Image>();
            bg.sprite = Singleton<TCIconManager>.Instance.CreatePickedItemSprite();
            bg.raycastTarget = false;
            bg.rectTransform.sizeDelta = new Vector2(80, 80);

            GameObject iconObj = new GameObject();
            iconObj.name = "Icon";
            Image icon = iconObj.AddComponent<Image>();
            icon.sprite = Singleton<TCIconManager>.Instance.CreateItemSprite(item.config.type, item.config.icon);
            icon.raycastTarget = false;
            icon.rectTransform.sizeDelta = new Vector2(60, 60);
            iconObj.transform.SetParent(go.transform, false);

            UIManager.Instance.AddThrowImage(go.transform);
            TCPickItemImage pickImage = go.AddComponent<TCPickItemImage>();
            pickImage.SetPosition(pos);
            // Run on the flash itself, so it plays whether or not this window is shown.
            pickImage.StartCoroutine(PickItemAnimation(pickImage, bg, icon));
        }

        /// <summary>
        /// Entering another room: every pop-up still out is credited at once and hidden.
        /// </summary>
        public void ClearAllItem()
        {
            foreach (TCThrowImage image in m_ThrowImageList)
            {
                if (image.gameObject.activeSelf)
                {
                    image.PickupNow();
                    image.Close();
                }
            }
        }

        /// <summary>
        /// Leaving the level: every pop-up is hidden without being credited.
        /// </summary>
        public void ResetImage()
        {
            foreach (TCThrowImage image in m_ThrowImageList)
            {
                image.Close();
            }
        }

        private TCThrowImage GetFreeImage()
        {
            foreach (TCThrowImage image in m_ThrowImageList)
            {
                if (!image.gameObject.activeSelf)
                {
                    return image;
                }
            }
            GameObject go = new GameObject();
            go.name = "ThrowImage";
            TCThrowImage newImage = go.AddComponent<TCThrowImage>();
            UIManager.Instance.AddThrowImage(go.transform);
            m_ThrowImageList.Add(newImage);
            return newImage;
        }

        private IEnumerator PickItemAnimation(TCPickItemImage pickImage, Image bg, Image icon)
        {
            float time = 0f;
            while (time < m_PickItemTime)
            {
                time += Time.deltaTime;
                float t = time / m_PickItemTime;
                pickImage.m_PosY = m_PickItemRise * t;
                Color col = new Color(1, 1, 1, 1 - t);
                bg.color = col;
                icon.color = col;
                yield return 0;
            }
            Destroy(pickImage.gameObject);
        }
    }
}
