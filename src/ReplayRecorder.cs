/*
 * Wraps the Moments Recorder on the same GameObject behind a static instance. Calls go in order:
 * StartRecording clears isReady and starts capture, StopRecording pauses and prepares the frames,
 * and Save writes the file. The save callback then stores the path and sets isReady. GetReplay and
 * GetFps read straight from the Recorder.
 */
using UnityEngine;
using Moments;

public class ReplayRecorder : MonoBehaviour
{

    private Recorder m_Recorder;
    public System.Collections.Generic.Queue<RenderTexture> m_Frames;
    public RenderTexture[] m_FramesArray;
    public static ReplayRecorder instance;
    public bool isReady;
    public string imagePath;

    // Use this for initialization
    void Start()
    {
        instance = this;
        m_Recorder = gameObject.GetComponent<Recorder>();

        m_Frames = m_Recorder.m_Frames;
        m_FramesArray = m_Recorder.m_FramesArray;

        isReady = false;
    }

    public void StartRecording()
    {
        Debug.Log("RR::StartRecording");
        isReady = false;
        if (m_Recorder == null)
        {
            // StartRecording may run before Start has cached the Recorder, so it looks the
            // Recorder up here when needed.
            m_Recorder = gameObject.GetComponent<Recorder>();
        }
        m_Recorder.Record();
    }

    public void StopRecording()
    {
        m_Recorder.Pause();
        m_Recorder.PrepareAnimation();
    }

    public void Save()
    {
        m_Recorder.OnFileSaved = OnFileSaved;
        m_Recorder.Save();
    }

    public void OnFileSaved(int id, string path)
    {
        imagePath = path;
        isReady = true;
    }

    public RenderTexture[] GetReplay()
    {
        return m_Recorder.m_FramesArray;
    }

    public int GetFps()
    {
        return m_Recorder.m_FramePerSecond;
    }
}
