using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace BoardSharedStructures
{
    public class EntityTree
    {
        /// <summary>
        /// Costruisce un albero di entità 
        /// </summary>
        /// <param name="rootEntList"></param>
        /// <returns></returns>
        public static IList<IEntityTreeItem> GetTree(IEnumerable<Entity> rootEntList, Func<Entity, IList<IEntityTreeItem>, IEntityTreeItem> CreateTreeItemFunc)
        {
            List<IEntityTreeItem> eTree = new List<IEntityTreeItem>();
            // OfType<Entity>() also drops null entries, so the factory never receives a null root
            // entity.
            BuildEntitiesTree(rootEntList.OfType<Entity>(), eTree, CreateTreeItemFunc);
            return eTree;
        }

        private static IList<IEntityTreeItem> BuildEntitiesTree(IEnumerable<Entity> roots, List<IEntityTreeItem> resultList, Func<Entity, IList<IEntityTreeItem>, IEntityTreeItem> CreateTreeItemFunc)
        {
            foreach (Entity ent in roots)
            {
                // Roots get their children assigned after creation, so the factory must accept
                // null as the children argument.
                IEntityTreeItem root = CreateTreeItemFunc(ent, null );
                
                // MoreAggregate contains sibling entities, we must filter by level
                IList<IEntityTreeItem> children = BuildChildEntitiesTree(ent.MoreAggregate, ent.Level, CreateTreeItemFunc);
                root.Children = children.Count > 0 ? children : null;
                resultList.Add(root);
            }
            return null;
        }

        /// <summary>
        /// Questo metodo viene chiamato dalla BuildEntitiesTree, partendo dall'entità root,
        /// e va a coinvolgere un livello alla volta. Per ogni livello identifica le entità
        /// del primo livello successivo aggiungendole ai figli, e poi richiama se stesso, passando come
        /// radice una delle entità figlie e il livello +1
        /// </summary>
        /// <param name="moreAggregate"></param>
        /// <param name="level"></param>
        /// <param name="CreateTreeItemFunc"></param>
        /// <returns></returns>
        private static IList<IEntityTreeItem> BuildChildEntitiesTree(IEnumerable<Entity> moreAggregate, int level, Func<Entity, IList<IEntityTreeItem>, IEntityTreeItem> CreateTreeItemFunc)
        {
						List<IEntityTreeItem> children = new List<IEntityTreeItem>();
						// Only entities at the smallest level above the given one are taken. For
						// example, level 2 with levels {1,2,4,4,5} picks both level-4 entities.
						// With nothing above, Min is null and the list stays empty.
						foreach (Entity ent in moreAggregate.Where(b => b.Level == moreAggregate.Where(c => c.Level > level).Min(a => (int?)a.Level)))
						{
										IList<IEntityTreeItem> children1 = BuildChildEntitiesTree(ent.MoreAggregate, level + 1, CreateTreeItemFunc);
										// As for roots, a node without children gets null, not an
										// empty list.
										IEntityTreeItem child = CreateTreeItemFunc(ent, children1.Count > 0 ? children1 : null);
										children.Add(child);
						}

						return children;
        }
    }
}
