using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Decides which ball tracers the range shows: the last one, five or fifty shots, or none. A ball
/// joins when it is launched; its tracer is the line the ball draws behind itself (CBall).
/// </summary>
public class TracerManager : MonoBehaviour
{
    public enum TRACER_AMOUNT
    {
        NONE,
        ONE,
        FIVE,
        FIFTY
    }

    public static TracerManager instance;

    /// <summary>
    /// Alpha of the earlier tracers while the panels are faded out for a new flight.
    /// </summary>
    public float fadedAlpha = 0.25f;

    // Launched balls, oldest first.
    private List<CBall> balls = new List<CBall>();
    private TRACER_AMOUNT tracerAmount = TRACER_AMOUNT.ONE;
    private bool includeBallsOnTeeOrFlight;
    private bool isFaded;

    /// <summary>
    /// How many shots' tracers are shown.
    /// </summary>
    public int tracersDrawing
    {
        get
        {
            switch (tracerAmount)
            {
                case TRACER_AMOUNT.NONE: return 0;
                case TRACER_AMOUNT.FIVE: return 5;
                case TRACER_AMOUNT.FIFTY: return 50;
                default: return 1;
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void AddTracer(CBall ball)
    {
        if (!balls.Contains(ball))
        {
            balls.Add(ball);
        }
    }

    public void ChangeTracerDisplay(TRACER_AMOUNT amount)
    {
        tracerAmount = amount;
    }

    /// <summary>
    /// When true, a ball still on the tee or in the air counts as one of the shown shots; when
    /// false it is always drawn, on top of the shown number of finished shots.
    /// </summary>
    public void SetIncludeBallsOnTeeOrFlight(bool include)
    {
        includeBallsOnTeeOrFlight = include;
    }

    /// <summary>
    /// Takes the tracers of the newest count shots off the range for good.
    /// </summary>
    public void DestroyLastAmount(int count)
    {
        for (int i = 0; i < count && balls.Count > 0; i++)
        {
            CBall ball = balls[balls.Count - 1];
            balls.RemoveAt(balls.Count - 1);
            if (ball != null)
            {
                ball.ShowTracer(false, 1.0f);
            }
        }
    }

    public void FadeIn()
    {
        isFaded = false;
    }

    public void FadeOut()
    {
        isFaded = true;
    }

    void LateUpdate()
    {
        balls.RemoveAll(ball => ball == null);

        int shown = 0;
        for (int i = balls.Count - 1; i >= 0; i--)
        {
            CBall ball = balls[i];
            bool isFlying = !ball.hasBallStopped;
            bool visible;
            if (isFlying && !includeBallsOnTeeOrFlight)
            {
                visible = true;
            }
            else
            {
                visible = shown < tracersDrawing;
                shown++;
            }
            ball.ShowTracer(visible, isFaded && !isFlying ? fadedAlpha : 1.0f);
        }
    }
}
