/*
 * Serializable pairing of a name with a query command item; the parameterless constructor leaves
 * the name empty and the command null.
 */
using galrarix.Query.Command;

namespace galrarix.Cube.Server
{
    [System.Serializable()]
    public class CacheDefinition
    {
        public string Name = "";
        public Item Command;

        public CacheDefinition() { }

        public CacheDefinition(string name, Item command)
        {
            this.Name = name;
            this.Command = command;
        }
    }
}
