namespace Services.Pcl.Interface
{
    #region

    using System.Collections.Generic;

    using Trimble.Ems.Lsi;
    using Poco;
    using Utils;

    #endregion

    /// <summary>
    /// Contract for jobs, their traverses and their optical station setup. ActiveJob is read-only
    /// and changes only through members such as Open, Create and CloseActiveJob. Create takes
    /// notOpen, which defaults to false. Traverse and station setup members are scoped by a
    /// NamePoco job rather than by the active job, and ListTraverses requires an explicit reverse
    /// flag.
    /// </summary>
    public interface IJobService : IService
    {
        #region Common attributes
        /// <summary>
        /// The active job.
        /// </summary>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco ActiveJob { get; }
        #endregion

        #region Common function
        /// <summary>
        /// The list.
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<NamePoco> List();

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <param name="notOpen">
        /// The not open.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco Create(JobPoco job ,bool notOpen = false);

        /// <summary>
        /// The open.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="JobPoco"/>.
        /// </returns>
        JobPoco Open(NamePoco job);

        /// <summary>
        /// The save.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco Save(JobPoco job);

        /// <summary>
        /// The get active job.
        /// </summary>
        /// <returns>
        /// The <see cref="JobPoco"/>.
        /// </returns>
        JobPoco GetActiveJob();

        /// <summary>
        /// The get job info.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="JobPoco"/>.
        /// </returns>
        JobPoco GetJobInfo(NamePoco job);

        /// <summary>
        /// The close active job.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool CloseActiveJob();

        /// <summary>
        /// The delete job.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool Delete(NamePoco job);
        /// <summary>
        /// The get job last open.
        /// </summary>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco GetJobLastOpened();
        #endregion

        #region Traverse function

        /// <summary>
        /// The list traverses.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <param name="reverse">
        /// The reverse.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{TraversePoco}"/>.
        /// </returns>
        IEnumerable<TraversePoco> ListTraverses(NamePoco job, bool reverse);

        /// <summary>
        /// The create traverse.
        /// </summary>
        /// <param name="traverse">
        /// The traverse.
        /// </param>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco CreateTraverse(TraversePoco traverse, NamePoco job);

        /// <summary>
        /// The update traverse.
        /// </summary>
        /// <param name="traverse">
        /// The traverse.
        /// </param>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco UpdateTraverse(TraversePoco traverse, NamePoco job);

        /// <summary>
        /// The delete traverse.
        /// </summary>
        /// <param name="traverse">
        /// The traverse.
        /// </param>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteTraverse(TraversePoco traverse, NamePoco job);
        #endregion

        #region Optical station function

        /// <summary>
        /// The get station setup.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="OpticalStation"/>.
        /// </returns>
        OpticalStation GetStationSetup(NamePoco job);

        /// <summary>
        /// The update station setup.
        /// </summary>
        /// <param name="stationSetup">
        /// The station setup.
        /// </param>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="NamePoco"/>.
        /// </returns>
        NamePoco UpdateStationSetup(OpticalStation stationSetup, NamePoco job);

        /// <summary>
        /// The delete station setup.
        /// </summary>
        /// <param name="job">
        /// The job.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool DeleteStationSetup(NamePoco job);
        #endregion
    }
}
