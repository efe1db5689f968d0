/*
 * In Awake, picks an orthographic camera size from the screen's width-to-height ratio. A 1080x1920
 * screen gives 0.5625, which falls in the range above 0.56 up to 0.625, so the size is 8.3. The
 * sizes do not change steadily with the ratio: 0.5 gives 9.1, but anything just above it gives
 * 8.1. If both dimensions are zero, the ratio is NaN, no branch matches and the size stays as set
 * in the scene.
 */
using UnityEngine;

public class CameraActive : MonoBehaviour
{
    public Camera camera_obj;

    void Awake()
    {
        int width = Screen.width;
        int height = Screen.height;

        //计算宽高比例
        float scale_0 = (float)width / height;

        if (scale_0 <= 0.45f)
        {
            camera_obj.orthographicSize = 10.5f;
        }
        else if (scale_0 > 0.45f && scale_0 <= 0.465f)
        {
            camera_obj.orthographicSize = 9.9f;
        }
        else if (scale_0 > 0.465f && scale_0 <= 0.475f)
        {
            camera_obj.orthographicSize = 9.7f;
        }
        else if (scale_0 > 0.475f && scale_0 <= 0.487f)
        {
            camera_obj.orthographicSize = 9.4f;
        }
        else if (scale_0 > 0.487f && scale_0 <= 0.5f)
        {
            camera_obj.orthographicSize = 9.1f;
        }
        else if (scale_0 > 0.5f && scale_0 <= 0.56f)
        {
            camera_obj.orthographicSize = 8.1f;
        }
        else if (scale_0 > 0.56f && scale_0 <= 0.625f)
        {
            camera_obj.orthographicSize = 8.3f;
        }
        else if (scale_0 > 0.625f && scale_0 <= 0.75f)
        {
            camera_obj.orthographicSize = 8.5f;
        }
        else if (scale_0 > 0.75f)
        {
            camera_obj.orthographicSize = 8.7f;
        }
    }
}
