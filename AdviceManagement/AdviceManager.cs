/*
 * Turns a reported event into stored advice using XML configuration held by one shared instance.
 * For each configured application whose name occurs in the event's application name, QueueAdvice
 * takes the trigger with the event's number. It fills a LitAdvice and a slimmer Advice from that
 * trigger and passes both to the data access layer, LitAdvice first.
 */
namespace AdviceManagement
{
    using AdviceManagement.Helpers;
    using AdviceManagement.Interfaces;
    using AdviceManagement.Models;
    using System;
    using System.Linq;
    using System.Text;
    using XMLConfig;
    using XMLConfig.Model;

    public class AdviceManager : IAdviceManager
    {
        public static AdviceManager GetInstance => _instance;
        /// <summary>
        /// Built during static initialization, so the constructor runs once and all GetInstance
        /// callers share one configuration.
        /// </summary>
        private static readonly AdviceManager _instance = new AdviceManager();
        private IDataAccess _dataAccess = DataAccessLayer.Instance;

        private static XMLParser _parser;
        private XMLDoc _config = new XMLDoc();
        private LitAdvice _litAdvice;

        private AdviceManager()
        {
            _parser = XMLParser.GetInstance;
            _config = _parser.XMLConfigs;
        }

        public void QueueAdvice(ParamAdvice pAdvice)
        {
            _config.Applications.ForEach(x =>
            {
                _litAdvice = new LitAdvice();

                // Case-insensitive substring test: "notepad.exe" matches a configured "Notepad",
                // and several matching applications may each produce records.
                if (pAdvice.AppName.IndexOf(x.Name, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    _litAdvice.AppName = x.Name;
                    _litAdvice.Action = pAdvice.Action;
                    _litAdvice.AppPath = pAdvice.AppPath;

                    // Every trigger with the event's number overwrites the fields, so the last one
                    // wins.
                    x.TriggerNames.ForEach(y =>
                    {
                        if (y.Number == pAdvice.Number)
                        {
                            _litAdvice.Count = y.Count;
                            _litAdvice.Number = y.Number;
                            _litAdvice.ParentNumber = 0;
                            _litAdvice.Value = y.Value;
                            _litAdvice.Shortcut = y.SuggestedKey;
                            _litAdvice.CreatedDate = DateTime.Now.Date;
                            // Zero falls back to 6; otherwise the value is divided by 1000, so
                            // 2500 gives 2.5.
                            _litAdvice.OperationTime = (y.OperationTime == 0 ? 6d : y.OperationTime / 1000d);

                            var msg = new StringBuilder();
                            // Each entry adds its Value, a space and its Href, with no separator
                            // between entries: two entries give "a h1b h2".
                            y.Trigger.Messages.ForEach(z => msg.Append(z.Value + " " + z.Href));
                            _litAdvice.Message = msg.ToString();

                            msg = new StringBuilder();
                            y.Trigger.SubMessages.ForEach(z => msg.Append(z.Value + " " + z.Href));
                            _litAdvice.SubMessage = msg.ToString();

                        }
                    });

                    _litAdvice.Action = _litAdvice.Action??string.Empty;

                    // All three stay null when no trigger matched, so such applications store
                    // nothing.
                    if (string.IsNullOrEmpty(_litAdvice.Message) && string.IsNullOrEmpty(_litAdvice.Shortcut) && string.IsNullOrEmpty(_litAdvice.Value))
                    {
                        // Leaves only the lambda; the loop moves on to the next application.
                        return;
                    }

                    // Count starts at 1 here while the LitAdvice keeps the configured count;
                    // SubMessage and CreatedDate are not copied.
                    var advice = new Advice()
                    {
                        Number = _litAdvice.Number,
                        Count = 1,
                        Value = _litAdvice.Value,
                        Message = _litAdvice.Message,
                        AppName = _litAdvice.AppName,
                        AppPath = _litAdvice.AppPath,
                        Shortcut = _litAdvice.Shortcut,
                        OperationTime = _litAdvice.OperationTime,
                        ParentNumber = _litAdvice.ParentNumber,
                        Action = _litAdvice.Action
                    };

                    _dataAccess.AddToRecAdvice(_litAdvice);
                    _dataAccess.AddToAdvice(advice);
                }
            });
        }
    }
}
