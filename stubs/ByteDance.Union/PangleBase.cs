using UnityEngine;

public abstract class PangleBase
{
    public const string PangleSdkVersion = "3.7.0.0";

    public delegate void InitializeSDK(PangleInitializeCallBack callback);

    /// <summary>
    /// Init result callback. CallBdcsj.InitCall matches this (success, message) shape.
    /// </summary>
    public delegate void PangleInitializeCallBack(bool success, string message);
}
