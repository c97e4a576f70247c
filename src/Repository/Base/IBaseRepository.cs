using RALVONO.Mobile.Models.DbModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace RALVONO.Mobile.Repository.Base
{
    /// <summary>
    /// Base interface for all repository methods. This holds the contract every repository must abide by
    /// </summary>
    public interface IBaseRepository<T>
    {
        /// <summary>
        /// Gets an object given a query predicate.
        /// </summary>
        /// <param name="predicate">The predicate to find the object by.</param>
        Task<T> Get(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Gets a collection given a query predicate. Always use this when listing items from the DB.
        /// </summary>
        /// <param name="predicate">The predicate to find the object by.</param>
        Task<IQueryable<T>> GetMany(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Gets a collection given a query predicate. Always use this when listing items from the DB. This
        /// should only be used for large amounts of data. IT will automatically expand JSON link and return the data.
        /// </summary>
        /// <param name="predicate">The predicate to find the object by.</param>
        /// <param name="count">The number of items to grab. This will loop using expandJson.</param>
        Task<IQueryable<T>> GetMany(Expression<Func<T, bool>> predicate, int count);

        /// <summary>
        /// DO NOT EVER USE THIS!!! If you really must use it always prefer using GetMany instead. GetAll tries to
        /// load the entire database in one fell swoop, which can take a really long time to finish
        /// and can end up causing our user's to wait fro a long time when loading up the app.
        /// </summary>
        Task<IQueryable<T>> GetAll();

        /// <summary>
        /// This function will store a data object based on its ID
        /// </summary>
        /// <param name="data">The data object to store</param>
        /// <param name="key">The specific ID of the object</param>
        Task<bool> Set(T data, object key = null);

        /// <summary>
        /// This function will store a collection those objects are assumed to have an ID under the Id_ property.
        /// This function will store all values in the order of the array passed in.
        /// </summary>
        /// <param name="data">The data collection to store</param>
        /// <param name="append">Wheter to append or replace based on common key</param>
        Task<bool> SetMany(IEnumerable<T> data, bool append = false);

        /// <summary>
        /// Thę delete method will remove a specified object from the database
        /// </summary>
        /// <param name="data">The object to delete</param>
        Task<bool> Delete(T data);

        /// <summary>
        /// This command should be called on app start to ensure the database is properly created and all 
        /// tables are ready for insert/querying
        /// </summary>
        Task<bool> IntializeRepo();

        /// <summary>
        /// This command should be called on app start to ensure the database is properly created and all 
        /// tables are ready for insert/querying
        /// </summary>
        Task<bool> InitialAllRepos(Type[] types);

        /// <summary>
        /// This function will return you the count of all objects within the repository.
        /// </summary>
        Task<int> Count();
    }
}
