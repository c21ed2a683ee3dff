using Services.Pcl.Interface;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// CoordSysPoco
    /// </summary>
    public class CoordSysPoco : NamePoco
    {
        /// <summary>
        /// CoordSysPoco
        /// </summary>
        public CoordSysPoco()
        {
        }

        /// <summary>
        /// CoordSysPoco
        /// </summary>
        /// <param name="systemName"></param>
        /// <param name="zoneName"></param>
        /// <param name="coordSysService"></param>
        public CoordSysPoco(string systemName, string zoneName, ICoordSysService coordSysService = null, bool isBroadcastRtcm = false)
        {
            // Without a service, Id keeps its default and can be resolved later through GetId.
            SystemName = systemName;
            ZoneName = zoneName;
            if (coordSysService != null)
            {
                Id = coordSysService.GetCrsIdByName(systemName, zoneName);
            }
            SetBroadcastRtcm(isBroadcastRtcm);
        }

        /// <summary>
        /// CoordSysPoco
        /// </summary>
        /// <param name="systemName"></param>
        /// <param name="zoneName"></param>
        /// <param name="updateTime"></param>
        /// <param name="coordSysService"></param>
        public CoordSysPoco(string systemName, string zoneName, System.DateTime updateTime, ICoordSysService coordSysService = null, bool isBroadcastRtcm = false)
        {
            // This is the same as the two-name constructor but also records UpdateTime.
            SystemName = systemName;
            ZoneName = zoneName;
            UpdateTime = updateTime;
            if (coordSysService != null)
            {
                Id = coordSysService.GetCrsIdByName(systemName, zoneName);
            }
            SetBroadcastRtcm(isBroadcastRtcm);
        }

        /// <summary>
        /// SystemName
        /// </summary>
        public string SystemName { get; set; }

        /// <summary>
        /// ZoneName
        /// </summary>
        public string ZoneName { get; set; }

        /// <summary>
        /// A job that takes its datum from broadcast RTCM keeps the system and zone it was set up
        /// with here; SystemName and ZoneName later name the system made from the broadcast datum.
        /// </summary>
        public bool IsBroadcastRtcm { get; set; }

        public string SystemNameBroadcastRtcm { get; set; }

        public string ZoneNameBroadcastRtcm { get; set; }

        private void SetBroadcastRtcm(bool isBroadcastRtcm)
        {
            IsBroadcastRtcm = isBroadcastRtcm;
            if (isBroadcastRtcm)
            {
                SystemNameBroadcastRtcm = SystemName;
                ZoneNameBroadcastRtcm = ZoneName;
            }
        }

        /// <summary>
        /// GetId
        /// </summary>
        /// <param name="coordSysService"></param>
        /// <returns></returns>
        public int GetId(ICoordSysService coordSysService)
        {
            // Re-resolves and overwrites Id on each call when a service is given. With null, it
            // returns the previously stored Id unchanged.
            if (coordSysService != null)
            {
                Id = coordSysService.GetCrsIdByName(SystemName, ZoneName);
            }
            return Id;
        }

        /// <summary>
        /// GetId
        /// </summary>
        /// <param name="crsManager"></param>
        /// <returns></returns>
        public int GetId(ICrsManager crsManager)
        {
            // This is the same lookup through the CRS manager. Id is cached on the object by the
            // call.
            if (crsManager != null)
            {
                Id = crsManager.GetCrsIdByName(SystemName, ZoneName);
            }
            return Id;
        }
    }
}
