/*
 * Supplies the host with a fixed list of device entries, all handled by
 * FitnessDevice_GarminCommunicatorAPI and told apart only by the Guid, display name and image each
 * one is built with. The list and its entries are built anew on every read of FitnessDevices, so
 * nothing is cached or shared between calls.
 */
namespace DravoVanSoftware.SportTracks.Device.GarminAPI
{
    using DravoVanSoftware.SportTracks.Device.GarminAPI.Properties;
    using DravoVanSoftware.Common.Visuals.Fitness;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no state of its own; all it provides is the FitnessDevices getter.
    /// </summary>
    class ExtendFitnessDevices : IExtendFitnessDevices
    {
        #region IExtendFitnessDevicePlugin Members

        /// <summary>
        /// Returns eleven entries: ten named models and, last, one named as an unspecified device.
        /// </summary>
        public IList<DravoVanSoftware.Common.Visuals.Fitness.IFitnessDevice> FitnessDevices
        {
            get {
                // The array serves as the IList, so its size is fixed: callers can replace items,
                // but Add or Remove throw NotSupportedException. Each Guid is the only fixed
                // identity an entry carries here, so editing one gives that entry a new identity.
                return new IFitnessDevice[]
                {
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("de434070-20bb-46ae-886f-6f8563ca1ad5"), "Garmin - Forerunner 50"  , Resources.Image_48_Forerunner50),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("e843b2b2-5caf-4c16-823c-23d6d053e8da"), "Garmin - Forerunner 60"  , Resources.Image_48_Forerunner60),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("9dcbe23a-2e1f-4810-8cb0-0841dd3f20d5"), "Garmin - Forerunner 201" , Resources.Image_48_Forerunner201),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("496b675c-c288-4acf-a5d1-2ab41b77e035"), "Garmin - Forerunner 205" , Resources.Image_48_Forerunner205),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("0779d7db-d256-4210-8be5-1aa1f8081796"), "Garmin - Forerunner 301" , Resources.Image_48_Forerunner301),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("be7dfdfc-76ad-4c1d-abe1-dcc3676bd62f"), "Garmin - Forerunner 305" , Resources.Image_48_Forerunner305),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("3941a476-d014-4b79-894c-9463fbad86a9"), "Garmin - Forerunner 310XT", Resources.Image_48_Forerunner310XT),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("65e6260f-641a-4a99-bf70-5aa7d918c854"), "Garmin - Forerunner 405" , Resources.Image_48_Forerunner405),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("01d94559-d0e7-4cf3-9e6b-6a651c8ec57b"), "Garmin - Edge 205/305"   , Resources.Image_48_Edge305),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("10e66ae5-62e6-4c15-bc8e-0cbea5746019"), "Garmin - Edge 605/705"   , Resources.Image_48_Edge705),
                    new FitnessDevice_GarminCommunicatorAPI(new System.Guid("15faee96-f848-4fb3-bedc-54ae29feaf2a"), "Garmin - Unspecified GPS [Communicator Plugin API]", Resources.Image_48_Device)
                };
            }
        }

        #endregion
    }
}
