/*
 * Moves the object back and forth between its starting local position and that position plus
 * MoveDirect, and each leg lasts mSingleTime seconds.
 */
using UnityEngine;

public class Floating : MonoBehaviour
{
    public Vector3 MoveDirect;
    private Vector3 TempPos;
    private Vector3 RootPos;
    private Vector3 StartPos;
    private Vector3 EndPos;
    public float mSingleTime;
    private float mTime;
    private float mRate;
    bool Direct = true;
    private void Start()
    {
        // Both ends are fixed once here, so changing MoveDirect or the object's position after
        // Start does not shift the path.
        TempPos = transform.localPosition + MoveDirect;
        RootPos = transform.localPosition;
        StartPos = RootPos;
        EndPos = TempPos;
        Direct = true;
        mTime = 0;
    }
    private void Update()
    {
        mTime += Time.deltaTime;
        if (mSingleTime!=0)
        {
            // With mSingleTime 2 and one second elapsed, mRate is 0.5 and the object sits halfway
            // along the current leg.
            mRate = mTime / mSingleTime;
        }
        else
        {
            // With a zero duration, every frame ends a leg at once, so the object only swaps ends
            // and never moves.
            mRate = 1;
        }
        if (mRate<1)
        {
            transform.localPosition = StartPos + (EndPos - StartPos) * mRate;
        }
        else
        {
            OnEnd();
        }
    }
    private void OnEnd()
    {
        if (Direct)
        {
            StartPos = TempPos;
            EndPos = RootPos;
            Direct = false;
        }
        else
        {
            StartPos = RootPos;
            EndPos = TempPos;
            Direct = true;
        }
        // Resetting to zero drops any overshoot past the leg's end.
        mTime = 0;
    }
}
