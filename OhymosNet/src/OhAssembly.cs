using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace OhymosNet
{
  public class OhAssembly
  {
    #region declaration

    internal static OhAssembly instance;

    internal Dictionary<string, Assembly> _abstractClassAssemblyDic;

    internal Dictionary<string, Assembly> _elementAssemblyDic;

    internal Dictionary<string, Assembly> _portAssemblyDic;

    internal Dictionary<string, Assembly> _classAssemblyDic;

    #endregion

    public OhAssembly()
    {
      _abstractClassAssemblyDic = new Dictionary<string, Assembly>();
      _elementAssemblyDic = new Dictionary<string, Assembly>();
      _portAssemblyDic = new Dictionary<string, Assembly>();
      _classAssemblyDic = new Dictionary<string, Assembly>();
      registerAssembly();
    }

    #region value

    /// <summary>
    /// Hash map including Assembly as its value 
    /// and ClassFullName as its key.
    /// All abstract classes will be stored there.
    /// </summary>
    public Dictionary<string, Assembly> AbstractClassAssemblyDic
    {
      get { return _abstractClassAssemblyDic; }
    }
    /// <summary>
    /// Hash map including Assembly as its value 
    /// and ClassFullName as its key.
    /// All Element classes will be stored there.
    /// </summary>
    public Dictionary<string, Assembly> ElementAssemblyDic
    {
      get { return _elementAssemblyDic; }
    }

    /// <summary>
    /// Hash map including Assembly as its value 
    /// and ClassFullName as its key.
    /// All Port classes will be stored there.
    /// </summary>
    public Dictionary<string, Assembly> PortAssemblyDic
    {
      get { return _portAssemblyDic; }
    }

    /// <summary>
    /// Hash map including Assembly as its value 
    /// and ClassFullName as its key.
    /// This map includes all classes.
    /// </summary>
    public Dictionary<string, Assembly> ClassAssemblyDic
    {
      get { return _classAssemblyDic; }
    }

    /// <summary>
    /// Return a unique instance of this class.
    /// You have to access this class from this <code>Default</code> property, 
    /// like below.
    /// <code>
    /// OhAssembly oa = OhAssembly.Default;
    /// </code>
    /// </summary>
    public static OhAssembly Default
    {
      get
      {
        // Lazy singleton without locking; concurrent first access can build more than one instance
        // and scan assemblies twice.
        if (instance == null) instance = new OhAssembly();
        return instance;
      }
    }
    #endregion value

    #region method

    public void makeInitialDic()
    {

      Assembly asm = Assembly.GetExecutingAssembly();
      Type[] types = asm.GetTypes();
      foreach (Type t in types)
      {
        // A type can go into several dictionaries at once, and every type always goes into
        // _classAssemblyDic.
        if (t.IsAbstract)
          _abstractClassAssemblyDic.Add(t.FullName, asm);
        if (!t.IsAbstract && t.IsSubclassOf(typeof(OhElement)))
          _elementAssemblyDic.Add(t.FullName, asm);
        if (!t.IsAbstract && t.IsSubclassOf(typeof(OhPort)))
          _portAssemblyDic.Add(t.FullName, asm);
        _classAssemblyDic.Add(t.FullName, asm);
      }
    }

    /// <summary>
    /// Registers the classes of this assembly and of the assemblies
    /// found in the directories listed in OHYMOS_LIB.
    /// </summary>
    public void registerAssembly()
    {
      makeInitialDic();

      try
      {
        // OHYMOS_LIB is read from the process environment, as a ';'-separated list of
        // directories.
        string envpath = Environment.GetEnvironmentVariable("OHYMOS_LIB");
        if (envpath == null) return;

        string[] stdel = { ";" };
        string[] tokens = envpath.Split(stdel, StringSplitOptions.RemoveEmptyEntries);
        foreach (string dir in tokens)
        {
          // A folder or a dll that cannot be read is reported and skipped, so the others are
          // still registered.
          string[] files;
          try { files = Directory.GetFiles(dir, "*.dll"); }
          catch (IOException error) { Console.Error.WriteLine(error.Message); continue; }
          foreach (string word in files)
          {
            Assembly am;
            Type[] types;
            try
            {
              am = Assembly.LoadFrom(word);
              types = am.GetTypes();
            }
            catch (Exception error) when (error is BadImageFormatException || error is FileLoadException
              || error is ReflectionTypeLoadException)
            {
              Console.Error.WriteLine(word + ": " + error.Message);
              continue;
            }

            foreach (Type t in types)
            {
              // Unlike the initial scan, abstract types from external assemblies are not
              // registered in the abstract-class map. A non-abstract port subclass is checked only
              // when the type is not an element subclass.
              // A full name already registered, e.g. from a copy of this assembly, keeps its
              // first assembly.
              if (!t.IsAbstract && t.IsSubclassOf(typeof(OhElement)))
                _elementAssemblyDic.TryAdd(t.FullName, am);
              else if (!t.IsAbstract && t.IsSubclassOf(typeof(OhPort)))
                _portAssemblyDic.TryAdd(t.FullName, am);
              _classAssemblyDic.TryAdd(t.FullName, am);
            }
          }
        }
      }
      catch (ArgumentNullException error) { }
    }

    /// <summary>
    /// show all ohymos class name
    /// </summary>
    public void listClasses(Dictionary<string, Assembly> aDic)
    {
      // A sorted copy, so the listing is alphabetical by full class name.
      SortedDictionary<string, Assembly> sdic = new SortedDictionary<string, Assembly>(aDic);

      Regex res_classname = new Regex(@"^(OhymosNet\.)(\w+)");
      Regex res_dll_filename = new Regex(@"^(.+[\\/])(\w+\.\w+)$");

      foreach (KeyValuePair<string, Assembly> pair in sdic)
      {
        string key = pair.Key;
        string value = pair.Value.Location;
        Match m_class = res_classname.Match(key);
        Match m_dll = res_dll_filename.Match(value);
        // Only classes in the OhymosNet namespace are listed, and only when their assembly path
        // contains a directory part ending in '\' or '/'.
        if (m_class.Success && m_dll.Success)
        {
          // Column widths for OhAllignText: the second column starts at position 30.
          int[] tabPositions = new int[2]; tabPositions[1] = 30;
          OhAllignText aat = new OhAllignText(tabPositions);
          aat.clear();
          aat.put(m_class.Groups[2].ToString());
          aat.nextColumn();
          aat.put(": "+m_dll.Groups[2].ToString());
          Console.WriteLine(aat.ToString());
        }
      }
    }
    /// <summary>
    /// This method lists all abstract classes.
    /// </summary>
    public void listAbstractClasses()
    {
      listClasses(_abstractClassAssemblyDic);
    }

    /// <summary>
    /// This method lists all Element classes.
    /// </summary>
    public void listElements()
    {
      listClasses(_elementAssemblyDic);
    }

      /// <summary>
      /// This method lists all Port classes.
      /// </summary>
    public void listPorts()
    {
      listClasses(_portAssemblyDic);
    }

    /// <summary>
    /// This method lists all classes.
    /// </summary>
    public void listAllClasses()
    {
      listClasses(_classAssemblyDic);
    }
    #endregion method
  }
}
