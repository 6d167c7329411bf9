/*
 * Measures where three decals sit relative to a car body and copies the result to the system
 * clipboard as one comma-separated line. CalDecalPos subtracts the body's local position from each
 * decal's, takes each decal's X scale, and joins the values after DecalIndex; Clear resets the
 * inputs for the next measurement.
 */
using UnityEngine;

public class DecalPosCalculate : MonoBehaviour {

    private float ScaleFront = 1;
    private float ScaleLeft = 1;
    private float ScaleRight = 1;

    private string[] element;

    public string ResultString;
    public int DecalIndex = 0;
    public Transform CarBody;
    public Transform FrontDecal;
    public Transform LeftDecal;
    public Transform RightDecal;

    private Vector3 OffsetFront;
    private Vector3 OffsetLeft;
    private Vector3 OffsetRight;

    public void CalDecalPos()
    {
        if(CarBody == null || FrontDecal == null || LeftDecal == null || RightDecal == null)
        {
            Debug.LogError("Null Reference.Please check the Input.");
            return;
        }

        // Thirteen fields: DecalIndex, then scale, x, y and z for the front, left and right decals
        // in that order; index 2 with a front decal at scale 0.5 and offset (0,1,2) starts
        // "2,0.5,0,1,2".
        element = new string[13];
        OffsetFront = FrontDecal.localPosition - CarBody.localPosition;
        OffsetLeft = LeftDecal.localPosition - CarBody.localPosition;
        OffsetRight = RightDecal.localPosition - CarBody.localPosition;
        ScaleFront = FrontDecal.localScale.x;
        ScaleLeft = LeftDecal.localScale.x;
        ScaleRight = RightDecal.localScale.x;
        ResultString = string.Empty;

        element[0] = DecalIndex.ToString();
        element[1] = ScaleFront.ToString();
        element[2] = OffsetFront.x.ToString();
        element[3] = OffsetFront.y.ToString();
        element[4] = OffsetFront.z.ToString();
        element[5] = ScaleLeft.ToString();
        element[6] = OffsetLeft.x.ToString();
        element[7] = OffsetLeft.y.ToString();
        element[8] = OffsetLeft.z.ToString();
        element[9] = ScaleRight.ToString();
        element[10] = OffsetRight.x.ToString();
        element[11] = OffsetRight.y.ToString();
        element[12] = OffsetRight.z.ToString();


        ResultString = element[0];
        for (int i = 1; i < element.Length; i++ )
        {
            ResultString += ("," + element[i]);
        }
        // A temporary TextEditor selects the whole string and copies it to the clipboard.
        TextEditor te = new TextEditor();
        te.content = new GUIContent(ResultString);
        te.SelectAll();
        te.Copy();
    }
    public void Clear()
    {
        ResultString = string.Empty;
        DecalIndex = 0;
        CarBody = null;
        FrontDecal = null;
        LeftDecal = null;
        RightDecal = null;
    }
}
