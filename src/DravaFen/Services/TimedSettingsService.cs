using SoldeNia.Standard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// Keeps the registered settings objects in a store: loads the saved copies into them, saves
    /// them on request and, once loaded, every period.
    /// </summary>
    public class TimedSettingsService
    {
        private readonly ICRUD crud;
        private readonly List<ISetting> settings = new();
        private readonly Timer timer;

        public TimedSettingsService(ICRUD crud, TimeSpan period)
        {
            this.crud = crud;
            Period = period;
            timer = new Timer(_ => Save());
        }

        /// <summary>The text tells which setting failed to take its saved copy, and why.</summary>
        public event EventHandler<string> ApplySettingsError;

        public TimeSpan Period { get; }

        public void Register(ISetting setting)
        {
            lock (settings)
                settings.Add(setting);
        }

        /// <summary>
        /// Hands each setting its saved copy, in the order registered, then starts the autosave
        /// (not before, so the defaults never overwrite the saved file).
        /// </summary>
        public async Task LoadAsync()
        {
            ISetting[] registered;
            lock (settings)
                registered = settings.ToArray();
            foreach (var setting in registered)
            {
                try
                {
                    object clone = crud.Read(setting);
                    if (clone != null)
                        await setting.ApplySettingsAsync(clone);
                }
                catch (Exception ex)
                {
                    ApplySettingsError?.Invoke(this, $"{setting.GetType().Name}: {ex.Message}");
                }
            }

            timer.Change(Period, Period);
        }

        public void Save()
        {
            lock (settings)
                crud.Update(settings.ToArray<object>());
        }
    }
}
