/*
 * Entity Framework 6 context over the SQLite database, exposing one DbSet per entity type. The
 * model comes from mapping metadata named in the connection string, not from code. OnModelCreating
 * therefore throws if a plain connection string makes EF try to build the model code-first.
 */
namespace Scales.LiteEntity
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class SqLiteDataBase : DbContext
    {
        /// <summary>
        /// Reads the connection string named SqLiteDataBase from the application configuration.
        /// </summary>
        public SqLiteDataBase()
            : base("name=SqLiteDataBase")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<AppSettings> AppSettings { get; set; }
        public virtual DbSet<AutoComleteRoadSectionData> AutoComleteRoadSectionData { get; set; }
        public virtual DbSet<AutoCompeteTrailer> AutoCompeteTrailer { get; set; }
        public virtual DbSet<AutoCompleteSpecialResolution> AutoCompleteSpecialResolution { get; set; }
        public virtual DbSet<RoadSection> RoadSection { get; set; }
        public virtual DbSet<Roles> Roles { get; set; }
        public virtual DbSet<SavedWeighings> SavedWeighings { get; set; }
        /// <summary>
        /// Qualified with global:: so the name resolves to the entity type rather than to the
        /// property or namespace also called Scales.
        /// </summary>
        public virtual DbSet<global::Scales.LiteEntity.Scales> Scales { get; set; }
        public virtual DbSet<Users> Users { get; set; }
        public virtual DbSet<WeighingProgress> WeighingProgress { get; set; }
        public virtual DbSet<Weighings> Weighings { get; set; }
        public virtual DbSet<WeighingValues> WeighingValues { get; set; }
        public virtual DbSet<WorkspaceData> WorkspaceData { get; set; }
        public virtual DbSet<AutoCompeteDriver> AutoCompeteDriver { get; set; }
        public virtual DbSet<AutoCompeteTruck> AutoCompeteTruck { get; set; }


        /// <summary>
        /// Hands the string to DbContext as a name or connection string. It must carry the model
        /// metadata, as SqlDataBase builds it, or OnModelCreating throws.
        /// </summary>
        public SqLiteDataBase(string connString) : base(connString)
        {
            Console.WriteLine();
        }

    }
}
