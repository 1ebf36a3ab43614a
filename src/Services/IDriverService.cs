/*
 * Declares driver operations on local Driver models: reading the caller's drivers, syncing that
 * list, and assigning or unassigning a driver to a ride.
 */
using OBLAVIK.XamarinApp.Models.Db;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Services
{
    public interface IDriverService
    {
        Task<List<Driver>> GetMyDrivers();

        Task SyncMyDrivers();

        Task<bool> AssignDriver(int driverID, int rideID, bool isReturn = false);

        Task<bool> UnassignDriver(int rideID, bool isReturn = false);
    }
}
