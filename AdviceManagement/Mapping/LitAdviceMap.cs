/*
 * Entity Framework fluent configurations, one per model class, each telling the model builder
 * which table holds that class and which columns must be present. Every constructor follows the
 * same order: ToTable names the table, ID becomes a database-generated identity key, then the
 * remaining properties are marked required. Properties a configuration does not list still map by
 * Entity Framework convention. These settings take effect only once a configuration is added to a
 * model builder's configuration registry.
 */
namespace AdviceManagement.Mapping
{
    using AdviceManagement.Models;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Every column but SubMessage is required, so a LitAdvice needs non-null strings and a
    /// CreatedDate before saving; SubMessage may be null.
    /// </summary>
    public class LitAdviceMap : EntityTypeConfiguration<LitAdvice>
    {
        public LitAdviceMap()
        {
            // An explicit table name replaces the pluralized class name Entity Framework would
            // otherwise derive by convention.
            ToTable("lit_advice_tbl");
            // The ID is made by the database on insert; values set in code are ignored.
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // For string properties such as Action, IsRequired yields a NOT NULL column and makes
            // Entity Framework validation reject a null when SaveChanges runs. An empty string
            // passes, which is why AdviceManager can store a missing action as string.Empty.
            Property(p => p.Action).IsRequired();
            Property(p => p.AppName).IsRequired();
            Property(p => p.AppPath).IsRequired();
            Property(p => p.Count).IsRequired();
            // AdviceManager builds Message with a StringBuilder whenever a trigger number matches.
            // A stored record therefore carries at least an empty string here, never null.
            Property(p => p.Message).IsRequired();
            Property(p => p.Number).IsRequired();
            Property(p => p.ParentNumber).IsRequired();
            Property(p => p.Shortcut).IsRequired();
            Property(p => p.Value).IsRequired();
            // Makes the nullable DateTime? required, so a null CreatedDate fails when saved.
            Property(p => p.CreatedDate).IsRequired();
            // OperationTime arrives in seconds. For example, a configured 2500 milliseconds
            // becomes 2.5, and a configured zero becomes 6.
            Property(p => p.OperationTime).IsRequired();

        }
    }

    /// <summary>
    /// Table hide_advice_tbl; all string columns are required, so none may be null when saved.
    /// </summary>
    public class HideListAdviceMap : EntityTypeConfiguration<HideAdvice>
    {
        public HideListAdviceMap()
        {
            ToTable("hide_advice_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.Operation).IsRequired();
            Property(p => p.Shortcut).IsRequired();
            Property(p => p.IdNumber).IsRequired();
            Property(p => p.AppName).IsRequired();
            Property(p => p.AppPath).IsRequired();
        }
    }

    /// <summary>
    /// Only AdviceNumber is constrained. No relationship to advice_tbl is configured here, so a
    /// like refers to advice by that number alone.
    /// </summary>
    public class LikeAdviceMap : EntityTypeConfiguration<LikeAdvice>
    {
        public LikeAdviceMap()
        {
            ToTable("advice_like_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.AdviceNumber).IsRequired();
        }
    }

    /// <summary>
    /// Has the same shape as LikeAdviceMap but writes to advice_bookmark_tbl, so likes and
    /// bookmarks live in separate tables.
    /// </summary>
    public class BookmarkAdviceMap : EntityTypeConfiguration<BookmarkAdvice>
    {
        public BookmarkAdviceMap()
        {
            ToTable("advice_bookmark_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.AdviceNumber).IsRequired();
        }
    }

    /// <summary>
    /// Date is a non-nullable DateTime, so an unset value is saved as DateTime.MinValue unless the
    /// database rejects it.
    /// </summary>
    public class FunctionKeyMap : EntityTypeConfiguration<FunctionKey>
    {
        public FunctionKeyMap()
        {
            ToTable("function_keys_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.AppName).IsRequired();
            Property(p => p.AppVersion).IsRequired();
            Property(p => p.Date).IsRequired();
            Property(p => p.Key).IsRequired();
        }
    }

    /// <summary>
    /// advice_tbl requires the same columns as lit_advice_tbl except CreatedDate, and it does not
    /// list SubMessage. AdviceManager writes one row here per stored tip, with Count set to 1
    /// instead of the configured count.
    /// </summary>
    public class AdviceMap : EntityTypeConfiguration<Advice>
    {
        public AdviceMap()
        {
            ToTable("advice_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.Number).IsRequired();
            Property(p => p.Count).IsRequired();
            Property(p => p.Value).IsRequired();
            Property(p => p.Message).IsRequired();
            Property(p => p.AppName).IsRequired();
            Property(p => p.AppPath).IsRequired();
            Property(p => p.Shortcut).IsRequired();
            Property(p => p.ParentNumber).IsRequired();
            Property(p => p.Action).IsRequired();
            Property(p => p.OperationTime).IsRequired();
        }
    }

    /// <summary>
    /// An advice number and its recommendation date must both be present for each row.
    /// </summary>
    public class AdviceRecommendationMap : EntityTypeConfiguration<AdviceRecommendation>
    {
        public AdviceRecommendationMap()
        {
            ToTable("advice_recommendation_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.AdviceNumber).IsRequired();
            Property(p => p.RecommendationDate).IsRequired();
        }
    }

    /// <summary>
    /// A praise row needs its number, date and contents. With a string PraiseContents, a null value
    /// fails validation on save.
    /// </summary>
    public class AdvicePraiseMap : EntityTypeConfiguration<AdvicePraise>
    {
        public AdvicePraiseMap()
        {
            ToTable("advice_praise_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.PraiseNumber).IsRequired();
            Property(p => p.PraiseDate).IsRequired();
            Property(p => p.PraiseContents).IsRequired();
        }
    }

    /// <summary>
    /// As with lit_advice_tbl, operation_tbl requires a CreatedDate alongside Action, AppName and
    /// Message.
    /// </summary>
    public class RecOperationMap : EntityTypeConfiguration<RecOperation>
    {
        public RecOperationMap()
        {
            ToTable("operation_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.Action).IsRequired();
            Property(p => p.AppName).IsRequired();
            Property(p => p.Message).IsRequired();
            Property(p => p.CreatedDate).IsRequired();
        }
    }

    /// <summary>
    /// Ties an action number and its time to an advice number. All three are required.
    /// </summary>
    public class RecOperationActionMap : EntityTypeConfiguration<RecOperationAction>
    {
        public RecOperationActionMap()
        {
            ToTable("operation_action_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.ActionTime).IsRequired();
            Property(p => p.ActionNumber).IsRequired();
            Property(p => p.AdviceNumber).IsRequired();
        }
    }

    /// <summary>
    /// Date, ImpOperationTime, OperationTime and Sent are all required on top_tbl. For any of them
    /// declared as nullable, a null value fails when saved.
    /// </summary>
    public class TopMap : EntityTypeConfiguration<Top>
    {
        public TopMap()
        {
            ToTable("top_tbl");
            Property(p => p.ID).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(p => p.Date).IsRequired();
            Property(p => p.ImpOperationTime).IsRequired();
            Property(p => p.OperationTime).IsRequired();
            Property(p => p.Sent).IsRequired();
        }
    }
}
