using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts from a reset engine with PlayerPrefs in a file of its own.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

        protected EngineTest()
        {
            Engine.Reset(prefsFile);
            UnityEngine.Random.InitState(1);
        }

        public void Dispose()
        {
            Engine.Reset();
            File.Delete(prefsFile);
        }
    }
}
