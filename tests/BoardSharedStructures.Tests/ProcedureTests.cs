/*
 * Tests procedure list merging, database renaming inside screen XML, and the order in which
 * mailbox messages sort. P builds a capsule procedure for database "Sales" whose description
 * defaults to its name.
 */
using System.Collections.Generic;
using System.Linq;
using BoardCapsuleManager;
using Procedures;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class ProcedureTests
    {
        static CoreProcedure P(string name, string description = null)
        {
            return new CoreProcedure(name, description ?? name, "Sales", ProcedureType.Capsule);
        }

        [Fact]
        public void ProcedureListsMergeDatabasesRenameAndMailboxSorts()
        {
            var comparer = new CoreProceduresComparer();
            var saved = new List<CoreProcedure> { P("P1"), P("P2") };

            // P3 is added. P1 keeps the saved instance even though the incoming copy has an edited
            // description, so matching goes by name, not by every field.
            var added = saved.MergeChanges(new List<CoreProcedure> { P("P1", "edited"), P("P2"), P("P3") }, comparer);
            Assert.Equal(new[] { "P1", "P2", "P3" }, added.Select(p => p.Name));
            Assert.Same(saved[0], added[0]);
            // P1 is absent from the incoming list, so the merge drops it.
            var removed = saved.MergeChanges(new List<CoreProcedure> { P("P2") }, comparer);
            Assert.Equal(new[] { "P2" }, removed.Select(p => p.Name));

            var screen = "<Screen><Layout Database=\"Sales\" Cube=\"Sales Amount\" /><Layout Database=\"Sales2\" /></Screen>";
            // Only a Database attribute equal to "Sales" is renamed. "Sales2" and the Cube value
            // "Sales Amount" stay unchanged.
            var renamed = RenameDatabasesUtilities.RenameScreenDatabases(screen, new List<RenameDatabaseName> { new RenameDatabaseName("Sales", "Budget") });
            Assert.Equal("<Screen><Layout Database=\"Budget\" Cube=\"Sales Amount\" /><Layout Database=\"Sales2\" /></Screen>", renamed);
            // A rename whose old name is null is expected to change nothing, so the result matches
            // the single rename.
            Assert.Equal(renamed, RenameDatabasesUtilities.RenameScreenDatabases(screen, new List<RenameDatabaseName> { new RenameDatabaseName(null, "X"), new RenameDatabaseName("Sales", "Budget") }));

            var messages = new List<MailboxMessage> { new FailedProcedureMessage(), new DisconnectMessage(), new FrozenProcedureMessage() };
            // Expected order after sorting: frozen, then disconnect, then failed, whatever the
            // insertion order.
            messages.Sort(new MessageComparer());
            Assert.IsType<FrozenProcedureMessage>(messages[0]);
            Assert.IsType<DisconnectMessage>(messages[1]);
            Assert.IsType<FailedProcedureMessage>(messages[2]);
        }
    }
}
