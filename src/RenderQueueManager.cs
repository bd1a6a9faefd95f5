using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Puts a particle effect shown inside NGUI windows into the right place of the UI's drawing
/// order: the render queue of its materials becomes the target widget's draw call queue (or its
/// panel's first queue) plus RenderQueueOffset. NGUI builds its draw calls late in a frame, so the
/// queue is set at the end of the frame the manager is enabled in; OnSetRenderQueueComplete then
/// runs once (usually to play the effect).
/// </summary>
public class RenderQueueManager : MonoBehaviour
{
    /// <summary>
    /// The widget the effect is drawn against; the nearest widget above the effect when unset.
    /// </summary>
    public Transform TransTarget;

    /// <summary>
    /// Queues above (positive) or below (negative) the target widget.
    /// </summary>
    public int RenderQueueOffset = 1;

    public Action OnSetRenderQueueComplete;

    private void OnEnable()
    {
        beginSetRenderQueue();
    }

    private void OnDisable()
    {
        // Callers switch the manager on and straight off again to get the queue set once; the
        // routine started here (or in OnEnable) keeps running while the manager is off.
        beginSetRenderQueue();
    }

    private void beginSetRenderQueue()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(setRenderQueueAtEndOfFrame());
        }
    }

    private IEnumerator setRenderQueueAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        setRenderQueue();
        Action onComplete = OnSetRenderQueueComplete;
        OnSetRenderQueueComplete = null;
        onComplete.Execute();
    }

    private void setRenderQueue()
    {
        int renderQueue = getTargetRenderQueue() + RenderQueueOffset;
        foreach (Renderer effectRenderer in GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material mat in effectRenderer.materials)
            {
                mat.renderQueue = renderQueue;
            }
        }
    }

    private int getTargetRenderQueue()
    {
        UIWidget widget = TransTarget ? TransTarget.GetComponent<UIWidget>() : NGUITools.FindInParents<UIWidget>(gameObject);
        if (widget != null && widget.drawCall != null)
        {
            return widget.drawCall.renderQueue;
        }

        UIPanel panel = NGUITools.FindInParents<UIPanel>(TransTarget ? TransTarget.gameObject : gameObject);
        return panel != null ? panel.startingRenderQueue : 3000;
    }
}
