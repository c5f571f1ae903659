namespace SandWars
{
    /// <summary>
    /// Update's return value decides whether the camera keeps running the effect. Reset takes no
    /// camera argument.
    /// </summary>
    public interface CameraEffect
    {
        /// <summary>
        /// Update the effect each frame
        /// </summary>
        /// <param name="elapsed">Time in seconds since the last frame</param>
        /// <param name="implementation">Camera implemention that is effected</param>
        /// <returns>False tells the Camera we have finished</returns>
        bool Update(float elapsed, CameraImplementation implementation);

        void Reset();
    }
}
