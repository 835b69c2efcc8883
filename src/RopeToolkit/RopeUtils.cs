/*
 * Defines options for how a rope connects to transforms or rigidbodies, and how rope motion is
 * interpolated.
 */
namespace RopeToolkit
{
    public enum RopeConnectionType
    {
        PinRopeToTransform,
        PinTransformToRope,
        PullRigidbodyToRope,
        TwoWayCouplingBetweenRigidbodyAndRope
    }

    public enum RopeInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }
}
