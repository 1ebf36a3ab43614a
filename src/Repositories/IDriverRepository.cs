/*
 * Declares asynchronous storage for local Driver records: listing all, deleting one and saving
 * one, each wrapped in a Task.
 */
using OBLAVIK.XamarinApp.Models.Db;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBLAVIK.XamarinApp.Repositories
{
    public interface IDriverRepository
    {
        Task<List<Driver>> GetAllDriversAsync();

        Task<int> DeleteDriverAsync(Driver driver);

        Task<int> SaveDriverAsync(Driver driver);
    }
}
