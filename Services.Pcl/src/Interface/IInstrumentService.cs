namespace Services.Pcl.Interface
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Trimble.Ems.Bsi.Sensors;
    using Trimble.Ems.Lsi;
    using Trimble.Ems.Definition;
    using Poco;

    #endregion

    /// <summary>
    /// Contract for selecting an instrument series, managing stored devices and connecting to an
    /// instrument. Power and instrument state are exposed both as events taking Action&lt;T&gt; and
    /// as current-value properties, with LastPowerStatus held separately from PowerStatus. Connect
    /// defaults connectionType to Communications, and ListDevice defaults series to None. Series
    /// can be set through both SetInstrumentSeriesDriver, which is async, and SetInstrumentSerie,
    /// which is sync, so the two must stay consistent with CurrentInstrumentSerie. IsReady tells
    /// whether a connected instrument can be used, which is not the same as whether a connection
    /// exists.
    /// </summary>
    public interface IInstrumentService : IService
    {
        /// <summary>
        /// The on power status changed.
        /// </summary>
        event Action<PowerStatus> OnPowerStatusChanged;

        /// <summary>
        /// The on instrument status changed.
        /// </summary>
        event Action<InstrumentStatus> OnInstrumentStatusChanged;

        /// <summary>
        /// The set instrument series driver.
        /// </summary>
        /// <param name="series">
        /// The series.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<bool> SetInstrumentSeriesDriver(Utils.InstrumentSeries series);

        /// <summary>
        /// As above, for the product of the given name and id.
        /// </summary>
        Task<bool> SetInstrumentSeriesDriver(Utils.InstrumentSeries series, string productName, string productId);

        /// <summary>
        /// Whether a Bluetooth device of this name is a GNSS receiver of a supported series.
        /// </summary>
        bool IsBluetoothRtkSeries(string name);

        /// <summary>
        /// The kind of positioning instrument the app works with.
        /// </summary>
        PositionInstrumentType InstrumentType { get; set; }

        /// <summary>
        /// Reports a power status read outside the instrument managers (the device's own battery).
        /// </summary>
        void instrumentManager_OnPowerStatusChanged(PowerStatus obj);

        /// <summary>
        /// The is instrument in current series.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="filter">Filter the some devices in some software.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool IsInstrumentInCurrentSeries(string name, bool filter);

        /// <summary>
        /// The get instrument serie.
        /// </summary>
        /// <returns>
        /// The <see cref="Utils.InstrumentSeries"/>.
        /// </returns>
        Utils.InstrumentSeries GetInstrumentSerie();

        /// <summary>
        /// The set instrument serie.
        /// </summary>
        /// <param name="instrumentSerie">
        /// The instrument serie.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool SetInstrumentSerie(Utils.InstrumentSeries instrumentSerie);

        /// <summary>
        /// The list device.
        /// </summary>
        /// <param name="filter">Filter the some devices in some software.</param>
        /// <param name="series">The series.</param>
        /// <returns>The list devices.</returns>
        List<NamePoco> ListDevice(bool filter, Utils.InstrumentSeries series = Utils.InstrumentSeries.None);

        /// <summary>
        /// The get device.
        /// </summary>
        /// <param name="poco">
        /// The poco.
        /// </param>
        /// <returns>
        /// The <see cref="DevicePoco"/>.
        /// </returns>
        DevicePoco GetDevice(NamePoco poco);

        /// <summary>
        /// The add device.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="poco">
        /// The poco.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool AddDevice(string name, DevicePoco poco);

        /// <summary>
        /// The update device.
        /// </summary>
        /// <param name="poco">
        /// The poco.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool UpdateDevice(DevicePoco poco);

        /// <summary>
        /// The delete device.
        /// </summary>
        /// <param name="poco">
        /// The poco.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteDevice(NamePoco poco);

        /// <summary>
        /// The save selected device.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="poco">
        /// The poco.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool SaveSelectedDevice(string name, DevicePoco poco);

        /// <summary>
        /// The get selected device.
        /// </summary>
        /// <returns>
        /// The <see cref="DevicePoco"/>.
        /// </returns>
        DevicePoco GetSelectedDevice();

        /// <summary>
        /// The connect.
        /// </summary>
        /// <param name="instrumentType">
        /// The instrument type.
        /// </param>
        /// <param name="devicePoco">
        /// The device poco.
        /// </param>
        /// <param name="connectionType">
        /// The connection type.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<bool> Connect(PositionInstrumentType instrumentType, DevicePoco devicePoco,
            InstrumentConnectionType connectionType = InstrumentConnectionType.Communications);

        /// <summary>
        /// The disconnect.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// The <see cref="Task" />.
        /// </returns>
        Task<bool> Disconnect(string mode);

        /// <summary>
        /// The cancel connect.
        /// </summary>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        Task<bool> CancelConnect();

        #region Extern

        /// <summary>
        /// The get instrument status.
        /// </summary>
        /// <returns>
        /// The <see cref="InstrumentStatus"/>.
        /// </returns>
        InstrumentStatus InstrumentStatus { get; }

        /// <summary>
        /// The get power status.
        /// </summary>
        /// <returns>
        /// The <see cref="PowerStatus"/>.
        /// </returns>
        PowerStatus PowerStatus { get; }

        /// <summary>
        /// Gets the subscriptions.
        /// </summary>
        /// <value>The subscriptions.</value>
        IEnumerable<Subscription> Subscriptions { get; }

        /// <summary>
        /// Gets the instrument capability.
        /// </summary>
        /// <returns>The instrument capability.</returns>
        InstrumentCapability InstrumentCapability { get; }

        /// <summary>
        /// Gets the instrument properties.
        /// </summary>
        /// <value>The instrument properties.</value>
        InstrumentProperty InstrumentProperties { get; }

        /// <summary>
        /// Gets the current instrument serie.
        /// </summary>
        /// <value>The current instrument serie.</value>
        Utils.InstrumentSeries CurrentInstrumentSerie { get; }

        /// <summary>
        /// Gets the supported instrument series.
        /// </summary>
        /// <value>The supported instrument series.</value>
        List<Utils.InstrumentSeries> SupportedInstrumentSeries { get; }
        #endregion

        #region Manage Device

        /// <summary>
        /// Gets or sets the used device.
        /// </summary>
        /// <value>The used device.</value>
        DevicePoco UsedDevice { get; set; }

        /// <summary>
        /// Gets the last power status.
        /// </summary>
        /// <value>The last power status.</value>
        PowerStatus LastPowerStatus { get; }
        #endregion

        /// <summary>
        /// 判断仪器连接后，是否可用
        /// Gets a value indicating whether this instance is ready.
        /// </summary>
        /// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
        bool IsReady { get; }
    }
}
