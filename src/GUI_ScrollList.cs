/*
 * Abstract base for scroll lists. It keeps each added GameObject with its size in elements, holds
 * the board size and the container's scroll limits, runs Init on Start and calls UpdateScroll
 * every frame. SetSize, Add, Remove and UpdateScroll are empty here and are filled in by
 * subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GUI_ScrollList : MonoBehaviour
{
    public Vector2 boardSize;
    public Transform container;
    public float containerExtraSpace;
    /// <summary>
    /// Limits for the container's local x, computed by subclasses when elements are added.
    /// </summary>
    protected float minContainerPos, maxContainerPos;
    public float scrollSpeed;
    public float elementSpacing = 10;
    protected List<ScrollListElement> elements = new List<ScrollListElement>();
    public float scrMomentumFade = 20;
    public float scrMaxScrollSpeed = 10;

    protected class ScrollListElement
    {
        public GameObject gameObject;
        public float size;
        public ScrollListElement(GameObject element, float size)
        {
            gameObject = element;
            this.size = size;
        }
    }

    // Use this for initialization
    protected virtual void Start ()
    {
       
        Init();
	}

    public virtual void Init()
    { }

    public virtual void Clear()
    {
        elements.Clear();
    }

    public Vector2 GetSize()
    {
        return boardSize;
    }

    public virtual void SetSize(Vector2 dimensions)
    {
        
    }

    public virtual void Add(GameObject element, float size)
    {
        
    }

    public GameObject Get(int index)
    {
        // No range check is made, so an index outside elements throws from the List indexer.
        return elements[index].gameObject;
    }

    public virtual void Remove(GameObject element)
    {
       
    }

    public virtual void Remove(int index)
    {
      
    }

    protected virtual void Update()
    {
        UpdateScroll();
    }

    protected virtual void UpdateScroll()
    {

    }

}
