/*
 * Creates one overlay view model per id. It loads that overlay's settings from an XML file named
 * after the id and registers them as a settings service. It then resolves the service back from
 * the container to pass it, with a new character generator, into the view model.
 */
using MLCHARGENLib;
using SoldeNia.Core.Desktop.IOC;
using SoldeNiaTools.Overlay.ViewModels;
using SoldeNiaTools.Settings;
using SoldeNiaTools.Settings.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DravaFen.Factories
{
    public static class OverlayVMFactory
    {
        public static SoldeNiaOverlayVM Create(int id, SimpleIoc ioc, IEnumerable<string> dataDefinitions)
        {
            string idStr = id.ToString(CultureInfo.InvariantCulture);

            // A second call with the same id throws. For example, id 3 uses key "3", the file
            // Settings\Overlay3.xml and the settings key "Overlay3".
            if (ioc.ContainsCreated<SoldeNiaOverlayVM>(idStr))
                throw new Exception("SoldeNiaOverlayVM already exists with key: " + idStr);

            var settings = new SubCXDoc($@"Settings\Overlay{id}.xml", false);
            ioc.Register<ISettingsService>(() => settings, "Overlay" + id.ToString());
            var vm = ioc.CreateInstance<SoldeNiaOverlayVM>(
                    idStr,
                    id,
                    new CoMLCharGenClass(),
                    ioc.GetInstance<ISettingsService>("Overlay" + id.ToString()),
                    "Overlay" + id.ToString(),
                    ioc.GetInstance<SoldeNiaTools.ViewModels.DataIOCollectionVM>("datainput"),
                    dataDefinitions);
            return vm;
        }
    }
}
