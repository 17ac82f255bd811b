// Stand-in for devDept Eyeshot's EntityList (a renderer that is not rebuilt): only the members CallaDor calls.
using System.Collections;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;

namespace devDept.Eyeshot
{
    /// <summary>An ordered list of entities, as a List&lt;Entity&gt; with a layer-setting Add.</summary>
    public class EntityList : IEnumerable<Entity>
    {
        private readonly List<Entity> _items = new List<Entity>();

        public int Count
        {
            get { return _items.Count; }
        }

        public Entity this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(Entity entity)
        {
            _items.Add(entity);
        }

        /// <summary>Puts the entity on the layer, then adds it.</summary>
        public void Add(Entity entity, int layerIndex)
        {
            entity.LayerIndex = layerIndex;
            _items.Add(entity);
        }

        public void AddRange(IEnumerable<Entity> entities)
        {
            _items.AddRange(entities);
        }

        /// <summary>Puts each entity on the layer, then adds them in order.</summary>
        public void AddRange(IEnumerable<Entity> entities, int layerIndex)
        {
            foreach (Entity entity in entities) Add(entity, layerIndex);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>Nothing to do: the stand-in keeps no tessellation to rebuild.</summary>
        public void Regen()
        {
        }

        /// <summary>Nothing to do: the stand-in keeps no tessellation to rebuild.</summary>
        public void RegenAllCurved()
        {
        }

        public IEnumerator<Entity> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
