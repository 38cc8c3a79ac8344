using System;
using System.Collections.Generic;
using System.Linq;
using Contracts;

namespace Utilities
{
    /// <summary>
    /// Runs every start-up action once, in the order of its BatchActionExecutionOrder; actions of
    /// the same order keep the order in which they were registered. A failing action is logged
    /// and the others still run.
    /// </summary>
    public class BatchActionRunner
    {
        private readonly IEnumerable<IBatchAction> m_actions;
        private readonly ILogger m_logger;

        public BatchActionRunner(IEnumerable<IBatchAction> actions, ILogger logger)
        {
            m_actions = actions;
            m_logger = logger;
        }

        public void Run()
        {
            foreach (IBatchAction action in m_actions.OrderBy(a => a.BatchActionExecutionOrder))
            {
                string name = (action as INamedAction)?.ActionName ?? action.GetType().Name;
                m_logger.Trace("Running batch action <{0}> in order <{1}>", name, action.BatchActionExecutionOrder);
                try
                {
                    action.Execute();
                }
                catch (Exception ex)
                {
                    m_logger.Error(ex, "Batch action <{0}> failed", name);
                }
            }
        }
    }
}
