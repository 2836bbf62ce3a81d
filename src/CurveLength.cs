/*
 * Measures a curve's arc length by sampling every segment in equal parameter steps, then rescales
 * those lengths to fractions of the whole curve. The fractions feed cumulative tables: subSegPos
 * per sub-step, and nodePosInCurve per control node. CalculateLength must run first, because
 * buildNodePosInCurve reads the normalised subSegLength.
 */
using UnityEngine;

public class CurveLength {
    public float[] subSegLength;
    public float[] subSegPos;
    public float[] nodePosInCurve;
    public float lengthOfCurve;

    public CurveLength() {

    }
    public void CalculateLength(Curve curve) {
        // For example, 2 segments at accuracy 4 give 8 sub-segments, each spanning 0.25 of its
        // segment's parameter.
        int subSegmentCount = curve.segmentCount * curve.interpolateAccracy;
        float singleSegmentPercent = 1f / (float)curve.interpolateAccracy;
        subSegLength = new float[subSegmentCount];
        subSegPos = new float[subSegmentCount + 1];
        this.lengthOfCurve = 0;
        for (int i = 0; i < subSegmentCount; i++) {
            subSegLength[i] = 0f;
            subSegPos[i] = 0f;
        }
        for (int i = 0; i < curve.segmentCount; i++) {
            for (int j = 0; j < curve.interpolateAccracy; j++) {
                int index = i * curve.interpolateAccracy + j;
                subSegLength[index] = curve.getSegmentLengthIn(i, j * singleSegmentPercent, (j + 1) * singleSegmentPercent, 0.2f * singleSegmentPercent);
                lengthOfCurve += subSegLength[index];
            }
        }
        // After this loop subSegLength holds fractions summing to 1, and subSegPos[k] is the
        // fraction covered before sub-segment k, ending near 1.
        float invLength = 1f / lengthOfCurve;
        for (int i = 0; i < subSegmentCount; i++) {
            subSegLength[i] *= invLength;
            subSegPos[i + 1] = subSegPos[i] + subSegLength[i];
        }
        buildNodePosInCurve(curve);

    }

    void buildNodePosInCurve(Curve curve) {
        float[] length = new float[curve.m_controlNodesPosition.Length];
        nodePosInCurve = new float[curve.m_controlNodesPosition.Length];

        for (int i = 0, count = curve.m_controlNodesPosition.Length - 1 ; i < count ; i++) {
            length[i] = 0;
            nodePosInCurve[i] = 0;
        }

        for (int i = 0, count = subSegLength.Length ; i < count ; i++) {
            // Integer division maps each sub-segment to its segment, e.g. i = 5 at accuracy 4
            // gives (5 - 1) / 4 = 1.
            int indexOfAnchor = (i - i % curve.interpolateAccracy) / curve.interpolateAccracy;
            length[indexOfAnchor] += subSegLength[i];
        }
        for (int i = 0, count = curve.m_controlNodesPosition.Length - 1 ; i < count ; i++) {
            // nodePosInCurve[0] stays 0, and each following node adds the previous segment's share
            // of the length.
            nodePosInCurve[i + 1] = nodePosInCurve[i] + length[i];
        }
        if (!curve.autoClose) {
            // Pins the final node to exactly 1 instead of the rounded float sum.
            nodePosInCurve[curve.m_controlNodesPosition.Length - 1] = 1f;
        }
    }


}
