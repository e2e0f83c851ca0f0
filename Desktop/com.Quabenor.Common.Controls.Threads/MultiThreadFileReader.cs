using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace com.Quabenor.Common.Controls.Threads
{
    /// <summary>
    /// Handles the contents of one file; returning false (or setting cancel) stops the reading.
    /// </summary>
    public delegate bool FileReadHandler(byte[] buffer, ref bool cancel, string filename);

    /// <summary>
    /// Reads many files on several threads and hands each file's bytes, one at a time, to a handler.
    /// </summary>
    public class MultiThreadFileReader
    {
        private readonly int _threadCount;

        public MultiThreadFileReader(int threadCount)
        {
            _threadCount = threadCount;
        }

        public void ReadFiles(string[] files, FileReadHandler handler, bool continueOnError)
        {
            int next = -1;
            bool cancel = false;
            Exception error = null;
            object handlerLock = new object();
            List<Thread> threads = new List<Thread>();
            for (int i = 0; i < Math.Min(_threadCount, files.Length); i++)
            {
                Thread thread = new Thread(delegate()
                {
                    int index;
                    while (!cancel && (index = Interlocked.Increment(ref next)) < files.Length)
                    {
                        try
                        {
                            byte[] buffer = File.ReadAllBytes(files[index]);
                            lock (handlerLock)
                            {
                                if (!cancel && !handler(buffer, ref cancel, files[index]))
                                {
                                    cancel = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            if (!continueOnError)
                            {
                                lock (handlerLock)
                                {
                                    error = error ?? e;
                                    cancel = true;
                                }
                            }
                        }
                    }
                });
                thread.IsBackground = true;
                thread.Start();
                threads.Add(thread);
            }
            threads.ForEach(t => t.Join());
            if (error != null)
            {
                throw error;
            }
        }
    }
}
