// Stands in for Moments, the GIF replay recorder. It keeps the last seconds of its camera as frames
// and writes them as an animated GIF with SixLabors.ImageSharp. The renderer is a stand-in, so the
// frames are blank.
using System;
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Moments
{
    public class Recorder : MonoBehaviour
    {
        public int m_FramePerSecond = 15;
        public float m_BufferSize = 3f;
        public Queue<RenderTexture> m_Frames = new Queue<RenderTexture>();
        public RenderTexture[] m_FramesArray;
        public Action<int, string> OnFileSaved;

        private bool m_Recording;
        private float m_Time;
        private int m_Id;
        private string m_SavedPath;

        public void Record()
        {
            m_Recording = true;
        }

        public void Pause()
        {
            m_Recording = false;
        }

        public void PrepareAnimation()
        {
            m_FramesArray = m_Frames.ToArray();
        }

        // Writes the file at once; OnFileSaved is called from the next Update, on game time, as the
        // real recorder reports back on the main thread once its encoder is done.
        public void Save()
        {
            RenderTexture[] frames = m_Frames.ToArray();
            Camera cam = GetComponent<Camera>();
            int width = frames.Length > 0 ? frames[0].width : cam.pixelWidth;
            int height = frames.Length > 0 ? frames[0].height : cam.pixelHeight;
            int delay = Mathf.RoundToInt(100f / m_FramePerSecond);
            string path = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
            m_Id++;
            using (Image<Rgba32> gif = new Image<Rgba32>(width, height))
            {
                for (int i = 1; i < frames.Length; i++)
                {
                    gif.Frames.CreateFrame();
                }
                foreach (ImageFrame<Rgba32> frame in gif.Frames)
                {
                    frame.Metadata.GetGifMetadata().FrameDelay = delay;
                }
                gif.Metadata.GetGifMetadata().RepeatCount = 0;
                gif.SaveAsGif(path);
            }
            m_SavedPath = path;
        }

        void Update()
        {
            if (m_SavedPath != null)
            {
                string path = m_SavedPath;
                m_SavedPath = null;
                if (OnFileSaved != null)
                {
                    OnFileSaved(m_Id, path);
                }
            }
            if (!m_Recording)
            {
                return;
            }
            m_Time += Time.deltaTime;
            float timePerFrame = 1f / m_FramePerSecond;
            if (m_Time >= timePerFrame)
            {
                m_Time -= timePerFrame;
                if (m_Frames.Count >= Mathf.RoundToInt(m_BufferSize * m_FramePerSecond))
                {
                    m_Frames.Dequeue();
                }
                Camera cam = GetComponent<Camera>();
                m_Frames.Enqueue(new RenderTexture(cam.pixelWidth, cam.pixelHeight, 0));
            }
        }
    }
}
