/*
 * Sits beside a GridLayoutGroup in a scroll view's content. Each time the view scrolls it hides
 * the grid's children whose cells lie outside the viewport, shows the others, and reports each
 * child whose visibility changed through onShow(child, visible).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AutoHideGridLayoutGroup : MonoBehaviour
{
    public Action<Transform, bool> onShow;
    public ScrollRect scrollRect;

    private GridLayoutGroup _grid;

    public void Init()
    {
        _grid = GetComponent<GridLayoutGroup>();
        scrollRect.onValueChanged.AddListener(OnScroll);
        OnScroll(scrollRect.normalizedPosition);
    }

    private void OnScroll(Vector2 position)
    {
        // Cells are laid out top-down; the content moves up by anchoredPosition.y as it scrolls.
        int columns = _grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount ? _grid.constraintCount : 1;
        float scrolled = scrollRect.content.anchoredPosition.y;
        float viewHeight = scrollRect.viewport.sizeDelta.y;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float top = _grid.padding.top + i / columns * (_grid.cellSize.y + _grid.spacing.y) - scrolled;
            bool visible = top + _grid.cellSize.y > 0 && top < viewHeight;
            if (child.gameObject.activeSelf != visible)
            {
                child.gameObject.SetActive(visible);
                if (onShow != null) onShow(child, visible);
            }
        }
    }
}
