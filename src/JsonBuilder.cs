/// <summary>
/// Builds a tree of dictionaries and lists in memory through chained calls and serializes it with
/// MiniJSON. Each start call pushes the open container onto nodeStack, adds the new container to it
/// and makes the new one current. Inside dictionaries the new container is named; inside lists it
/// is unnamed. Each end call pops back to the parent. The first container becomes root, with null
/// pushed beneath it. Once root is closed, any further start or add throws. Adding a value while
/// nothing is open creates the root from the expected container type.
/// </summary>
public class JsonBuilder {
    public object root { get; private set; }

    public object current {
        get { return this.currentNode; }
    }

    /// <summary>
    /// The open container that start and add calls write into. It is null before the first call and
    /// again after root is closed.
    /// </summary>
    private object currentNode;

    /// <summary>
    /// Parents of the open containers, with the innermost on top. The entry under root is null, so
    /// popping it empties the current node.
    /// </summary>
    private System.Collections.Stack nodeStack = new System.Collections.Stack();

    public JsonBuilder() {
        root = null;
    }

    public JsonBuilder startDictionary() {
        // Unnamed children only go into a list. With nothing open and no root yet, the new
        // dictionary becomes root. Example: startDictionary().add("a",
        // 1).startList("b").add(2).endList().endDictionary() yields {"a":1,"b":[2]}.
        var parent = this.pushParent<System.Collections.Generic.List< object>>();
        this.currentNode = new System.Collections.Generic.Dictionary< string, object>();
        if (parent != null) {
            parent.Add(this.currentNode);
        } else {
            this.root = this.currentNode;
        }
        return this;
    }

    public JsonBuilder startDictionary(string name) {
        // Named children need a current dictionary, so a named start can never begin the root.
        var parent = this.pushParent<System.Collections.Generic.Dictionary< string, object>>();
        if (parent == null)
            throw new System.InvalidOperationException();
        this.currentNode = new System.Collections.Generic.Dictionary< string, object>();
        parent.Add(name, this.currentNode);
        return this;
    }

    public JsonBuilder startList() {
        var parent = this.pushParent<System.Collections.Generic.List< object>>();
        this.currentNode = new System.Collections.Generic.List< object>();
        if (parent != null) {
            parent.Add(this.currentNode);
        } else {
            this.root = this.currentNode;
        }
        return this;
    }

    public JsonBuilder startList(string name) {
        var parent = this.pushParent<System.Collections.Generic.Dictionary< string, object>>();
        if (parent == null)
            throw new System.InvalidOperationException();
        this.currentNode = new System.Collections.Generic.List< object>();
        parent.Add(name, this.currentNode);
        return this;
    }

    /// <summary>
    /// Only closes a dictionary; closing the root leaves no current node.
    /// </summary>
    public JsonBuilder endDictionary() {
        if (this.currentNode == null) 
            throw new System.InvalidOperationException();
        else if (this.currentNode is System.Collections.Generic.Dictionary< string, object>)
            this.currentNode = this.nodeStack.Pop();
        else
            throw new System.InvalidOperationException();
        return this;
    }

    public JsonBuilder endList() {
        if (this.currentNode == null) 
            throw new System.InvalidOperationException();
        else if (this.currentNode is System.Collections.Generic.List< object>)
            this.currentNode = this.nodeStack.Pop();
        else
            throw new System.InvalidOperationException();
        return this;
    }

    public JsonBuilder add(object obj) {
        System.Collections.Generic.List< object> parent = this.checkCurrentNode<System.Collections.Generic.List< object>>();
        parent.Add(obj);
        return this;
    }

    public JsonBuilder add(string name, object obj) {
        System.Collections.Generic.Dictionary< string, object> parent = this.checkCurrentNode<System.Collections.Generic.Dictionary< string, object>>();
        // Dictionary.Add throws ArgumentException on a key already present.
        parent.Add(name, obj);
        return this;
    }

    public override string ToString() {
        // Serializes root, which is null until something has been started or added.
        return MiniJSON.Json.Serialize(root);
    }

    /// <summary>
    /// Returns the current node as T and pushes it. When nothing has been started, it pushes null
    /// and returns null. It throws once root exists but is closed, or when the current node is the
    /// other container type.
    /// </summary>
    T pushParent<T>() where T : class {
        if (this.currentNode == null) {
            if (this.root != null)
                throw new System.InvalidOperationException();
            else {
                this.nodeStack.Push(null);
                return null;
            }
        }
        var parent = this.currentNode as T;
        if (parent == null)
            throw new System.InvalidOperationException();
        this.nodeStack.Push(this.currentNode);
        return parent;
    }

    T checkCurrentNode<T>() where T : new() {
        if (this.currentNode == null) {
            if (this.root != null)
                throw new System.InvalidOperationException();
            else
                this.currentNode = (this.root = default(T) is object ? default(T) : new T());
            return (T)this.currentNode;
        }
        if (this.currentNode is T)
            return (T)this.currentNode;
        throw new System.InvalidOperationException();
    }
}
