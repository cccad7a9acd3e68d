/*
 * Builds the database facade for a given type and command context. It asks the facade info manager
 * which concrete class serves that type and creates it through reflection. The constructor
 * receives the context and this factory's service provider. An unknown type raises
 * DatabaseFacadeNotFoundForDatabaseTypeException.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseFacadeNotFoundForDatabaseTypeException : Exception
    {
        public DatabaseFacadeNotFoundForDatabaseTypeException(DatabaseType type)
            : base($"No database facade found for database type {type}.")
        {
        }
    }

    public sealed class DatabaseFacadeFactory : IDatabaseFacadeFactory
    {
        private IDatabaseFacadeInfoManager manager;
        private IServiceProvider serviceProvider;

        public DatabaseFacadeFactory(IDatabaseFacadeInfoManager manager, IServiceProvider serviceProvider)
        {
            this.manager = manager ?? throw new ArgumentNullException(nameof(manager));
            this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        #region IDatabaseFacadeFactory members

        /// <summary>
        /// The facade class needs a constructor that accepts a CommandContext and an
        /// IServiceProvider in that order. Because of the "as" cast, a created object that is not
        /// an IDatabaseFacade comes back as null.
        /// </summary>
        public IDatabaseFacade Create(DatabaseType type, CommandContext context)
        {
            var info = this.manager.GetDatabaseFacadeInfo(type);
            if (info == null)
            {
                throw new DatabaseFacadeNotFoundForDatabaseTypeException(type);
            }

            return Activator.CreateInstance(info.FacadeType, context, serviceProvider) as IDatabaseFacade;
        }

        #endregion IDatabaseFacadeFactory members
    }
}
