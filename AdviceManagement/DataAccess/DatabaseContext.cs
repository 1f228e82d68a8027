/*
 * Entity Framework context for the advice database. The parameterless constructor builds a
 * connection through GetConnection and passes it to DbContext. OnModelCreating runs when EF first
 * builds the model and applies table naming and the per-entity mapping classes. Each DbSet
 * property exposes one mapped entity set for LINQ queries and for Add followed by SaveChanges.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using AdviceManagement.Mapping;
using AdviceManagement.Models;

namespace AdviceManagement.DataAccess
{
    public class DatabaseContext : DbContext
    {
        public DbSet<LitAdvice> LitAdvices { get; set; }
        public DbSet<Advice> Advices { get; set; }
        public DbSet<AdviceRecommendation> AdviceRecommendations { get; set; }
        public DbSet<AdvicePraise> AdvicePraises { get; set; }
        public DbSet<AdviceLike> AdviceLikes { get; set; }
        public DbSet<HideAdvice> HideAdvice { get; set; }
        public DbSet<LikeAdvice> LikeAdvice { get; set; }
        public DbSet<BookmarkAdvice> BookmarkAdvice { get; set; }
        public DbSet<RecOperation> RecOperations { get; set; }
        public DbSet<RecOperationAction> RecOperationActions { get; set; }
        public DbSet<FunctionKey> FunctionKeys { get; set; }
        public DbSet<Top> Tops { get; set; }

        /// <summary>
        /// Passing true lets the context dispose the connection it was given.
        /// </summary>
        public DatabaseContext()
            : base(GetConnection(), true)
        {

        }

        public static DbConnection GetConnection()
        {
            // The provider comes from the ProviderName of the SQLiteConnection entry in the config
            // file. A missing entry makes this line throw NullReferenceException, and a provider
            // not registered with DbProviderFactories makes GetFactory throw.
            var con = DbProviderFactories.GetFactory
                (ConfigurationManager
                .ConnectionStrings["SQLiteConnection"]
                .ProviderName).CreateConnection();
            // Only the provider is read from configuration; the connection string is replaced with
            // a relative file name, so the file opened depends on the directory it resolves
            // against.
            con.ConnectionString = @"Data Source=BelrorixDB.db";

            return con;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With pluralizing off, tables default to the class names, for example Advice rather
            // than Advices, unless a map below sets another name.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
            modelBuilder.Configurations.Add(new LitAdviceMap());
            modelBuilder.Configurations.Add(new AdviceMap());
            modelBuilder.Configurations.Add(new AdviceRecommendationMap());
            modelBuilder.Configurations.Add(new AdvicePraiseMap());
            modelBuilder.Configurations.Add(new HideListAdviceMap());
            modelBuilder.Configurations.Add(new LikeAdviceMap());
            modelBuilder.Configurations.Add(new BookmarkAdviceMap());
            modelBuilder.Configurations.Add(new RecOperationMap());
            modelBuilder.Configurations.Add(new RecOperationActionMap());
            modelBuilder.Configurations.Add(new FunctionKeyMap());
            modelBuilder.Configurations.Add(new TopMap());
            base.OnModelCreating(modelBuilder);
        }


    }
}
