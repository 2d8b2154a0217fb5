/*
 * Describes the context in which a value is being resolved: the query part it belongs to, a code
 * path, and three integer positions. Each constructor fills a subset of these. Fields a
 * constructor skips keep their defaults: category stays Filter, the integers stay 0 and codePath
 * stays null.
 */
using galrarix.Query.Command;


namespace galrarix.Types.Query.Resolver
{   
    public class Sender
    {
        public enum Category
        { 
            Filter,
            OutputExpression, 
            OutputHeader, 
            OutputCaption
        }
        
        public Sender.Category category;
        public int keyValue = 0;
        public int index = 0; 
        public int subIndex = 0;
        public string codePath; 
        
        public Sender() { 
        }
        public Sender(string codePath) { 
            this.codePath = codePath;            
        }
        public Sender(Sender.Category category) { 
            this.category = category;            
        }
        public Sender(Sender.Category category, string codePath) {  
            this.codePath = codePath;
            this.category = category;
        }
        /// <summary>
        /// Sets no category, so an object built here reports Filter, the enum's first value.
        /// </summary>
        public Sender(string codePath, int index, int subIndex, int keyValue) {  
            this.codePath = codePath;
            this.index = index;
            this.subIndex = subIndex;
            this.keyValue = keyValue;
        }
        public Sender(Sender.Category category, string codePath, int index, int subIndex, int keyValue) {  
            this.category = category;
            this.codePath = codePath;            
            this.index = index;
            this.subIndex = subIndex;
            this.keyValue = keyValue;
        }
    }   
}   
