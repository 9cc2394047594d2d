/*
 * Builds a sub-system from a structure configuration file. init reads the file's path as the next
 * word of aSr and reads five counts. It then reads the [ReceivePorts], [Components], [Iterators]
 * and [SendPorts] sections in that fixed order, creating each object by reflection from its type
 * name and storing it at its id. The later methods each reopen the same file, scan forward to
 * their own section header and work on the arrays init filled, so init has to run first. Every
 * reader skips whitespace before each word and takes items by position, so one missing or extra
 * word shifts everything after it.
 */
using System;
using System.IO;
using System.Reflection;

namespace OhymosNet{
    /// <summary>
    /// 	OhScfSubSystem.cs
    ///    	
    ///    Sub-system model which uses a "structure configuration file"
    /// </summary>

    public class OhScfSubSystem:OhSubSystem{
	/* data */
	protected internal OhPort[] _receivePorts;
	/// <summary>
	/// Count read from the SCF header. Its array is allocated only when the count is positive, so a
	/// zero count leaves the array null and the loops over it do nothing.
	/// </summary>
	protected internal int  _numOfReceivePorts;

	protected internal OhPort[] _sendPorts;
	protected internal int  _numOfSendPorts;

	/// <summary>
	/// Elements and iterators are both OhElement objects, built from [Components] and [Iterators].
	/// An entry's index is its id in the file, which connectPorts and connectComponents use to
	/// address it.
	/// </summary>
	protected internal OhElement[] _elements;
	protected internal int  _numOfElements;

	protected internal OhElement[] _iterators;
	protected internal int  _numOfIterators;
	/// <summary>
	/// Path read from aSr in init. registerIterators, connectPorts and connectComponents each
	/// reopen this file.
	/// </summary>
	protected internal string _scfFile;
        
        /* methods */
        public override void init(string aObjName, int aObjNum, OhStreamReader aSr){
	    // init may run only once: a null name is rejected, and an already set _objectName raises
	    // OhError.
	    if (aObjName == null){
		throw new ArgumentException(oPrintString("\t")
		                            );
	    };
	    if (_objectName != null){
		throw new OhError("\t" + "aObjName(arg) = \"" + aObjName 
				  + "\", aObjNum(arg) = " + aObjNum + OhObject.NEWLINE
				  + oPrintString("\t")
				 );
	    };
	    _objectName = aObjName;
	    _objectNumber = aObjNum;

	    // SCF file
	    string str = null;
	    // The file name is the next word of the caller's stream; a read error here is only logged.
	    try{
		aSr.skipWhites();
		str = aSr.readWord();
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
	    }
	    _scfFile = str;

	    // the set of necessary numbers
	    OhStreamReader scf = null;
	    // A missing file is logged and ends init with an OhError that names it.
	    try {
			scf = new OhStreamReader(_scfFile,true);
		} 
	    catch (FileNotFoundException fe) {
			OhError.WriteStackTrace(fe, Console.Error);
			throw new OhError(fe.Message);
		}

	    // The file is closed when init ends, however it ends.
	    try{

	    try{
	    scf.skipWhites();
	    // The header holds five integers in this order: receive ports, elements, iterators,
	    // iterator sets and send ports. For "2 3 1 1 2" it makes 2 receive ports, 3 elements, 1
	    // iterator, 1 iterator set and 2 send ports. A word that is not a number makes int.Parse
	    // throw, which is logged and rethrown.
	    _numOfReceivePorts = int.Parse(scf.readWord());
	    if(_numOfReceivePorts > 0){
		_receivePorts = new OhPort[_numOfReceivePorts];
	    }
	    scf.skipWhites();
	    _numOfElements = int.Parse(scf.readWord());
	    if(_numOfElements > 0){
		_elements = new OhElement[_numOfElements];
	    }
	    scf.skipWhites();
	    _numOfIterators = int.Parse(scf.readWord());
	    if(_numOfIterators > 0){
		_iterators = new OhElement[_numOfIterators];
	    }
	    scf.skipWhites();
	    // Only the count is stored here; the sets themselves are filled by registerIterators.
	    _numberOfIteratorSets = int.Parse(scf.readWord());
	    scf.skipWhites();
	    _numOfSendPorts = int.Parse(scf.readWord());
	    if(_numOfSendPorts > 0){
		_sendPorts = new OhPort[_numOfSendPorts];
	    }
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
		throw;
	    }

	    // [ReceivePorts]
	    OhAssembly asm = OhAssembly.Default;
	    
	    int portId;
	    int objectNumber;

	    string str2;
	    string str3;

	    // Each receive-port line is "id name number type". The id must equal the line's position,
	    // so ids start at 0 with no gaps.
	    try{
	    scf.skipWhites();
	    str = scf.readWord();
	    // The section header must be the very next word and is matched case-sensitively. Anything
	    // else raises OhError.
	    if(str.Equals("[ReceivePorts]")) {
		for(int i = 0; i < _numOfReceivePorts; i++){
		    scf.skipWhites();
		    portId = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str = scf.readWord();
		    scf.skipWhites();
		    objectNumber = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str2 = scf.readWord();
		    if(portId != i){
			StringWriter sw = new StringWriter();
			sw.Write("SCF data error in [ReceivePorts] section. The id number "
				 + i + " was expected, but it was " + portId + "."
				 + OhObject.NEWLINE);
			str3 = sw.ToString();
			sw.Close();
			throw new OhError(str3);
		    }
		    else{
			Assembly pAssem;
			// Port types are looked up by their full name in the OhymosNet namespace. A type with
			// no registered assembly raises TypeLoadException, which this section's catch logs
			// and throws on.
			if(asm.PortAssemblyDic.TryGetValue("OhymosNet."+str2,out pAssem)){
			    // GetType with true throws if the assembly found lacks the type. Ports receive
			    // only their name and number.
			    _receivePorts[i] = OhPort.create(pAssem.GetType("OhymosNet."+str2, true));
			    _receivePorts[i].init(str, objectNumber);
			} else {
			    throw new TypeLoadException("\"" + str2 + "\" does not exist in OHyMoS.NET.");
			};
		    }
		}
	    }
	    else {
		str2 = "SCF data error: no [ReceivePorts] section." + OhObject.NEWLINE;
		throw new OhError(str2);
	    }
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
		throw;
	    }
	    
	    // [Components]

	    try{
	    scf.skipWhites();
	    str = scf.readWord();
	    if(str.Equals("[Components]")) {
		for(int i = 0; i < _numOfElements; i++){
		    scf.skipWhites();
		    portId = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str = scf.readWord();
		    scf.skipWhites();
		    objectNumber = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str2 = scf.readWord();
		    if(portId != i){
			StringWriter sw = new StringWriter();
			sw.Write("SCF data error in [Components] section. The id number "
				 + i + " was expected, but it was " + portId + "."
				 + OhObject.NEWLINE);
			str3 = sw.ToString();
			sw.Close();
			throw new OhError(str3);
		    }
		    else{
			Assembly pAssem;
			if(asm.ElementAssemblyDic.TryGetValue("OhymosNet."+str2,out pAssem)){
			    _elements[portId] = OhElement.create(pAssem.GetType("OhymosNet."+str2, true));
			    // Unlike ports, elements get the SCF reader itself. Any words an element reads for
			    // its own setup come from the file right after its line, and the next entry is
			    // read from where the element stopped.
			    _elements[portId].init(str, objectNumber, scf);
			} else {
			    throw new TypeLoadException("\"" + str2 + "\" does not exist in OHyMoS.NET.");
			};
		    }
		}
	    }
	    else {
		str2 = "SCF data error: no [Components] section." + OhObject.NEWLINE;
		throw new OhError(str2);
	    }
	    }
	    catch(TypeLoadException tl){
		throw tl;
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
		throw;
	    }

	    // [Iterators]
	    try{
	    scf.skipWhites();
	    str = scf.readWord();
	    if(str.Equals("[Iterators]")) {
		for(int i = 0; i < _numOfIterators; i++){
		    scf.skipWhites();
		    portId = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str = scf.readWord();
		    scf.skipWhites();
		    objectNumber = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str2 = scf.readWord();
		    if(portId != i){
			StringWriter sw = new StringWriter();
			sw.Write("SCF data error in [Iterators] section. The id number "
				 + i + " was expected, but it was " + portId + "."
				 + OhObject.NEWLINE);
			str3 = sw.ToString();
			sw.Close();
			throw new OhError(str3);
		    }
		    else{
			Assembly pAssem;
			if(asm.ElementAssemblyDic.TryGetValue("OhymosNet."+str2,out pAssem)){
			    _iterators[portId] = OhElement.create(pAssem.GetType("OhymosNet."+str2, true));
			    _iterators[portId].init(str, objectNumber, scf);
			} else {
			    throw new TypeLoadException("\"" + str2 + "\" does not exist in OHyMoS.NET.");
			};
		    }
		}
	    }
	    else {
		str2 = "SCF data error: no [Iterators] section." + OhObject.NEWLINE;
		throw new OhError(str2);
	    }
	    }
	    catch(TypeLoadException tl){
		throw tl;
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
		throw;
	    }

	    // [SendPorts]
	    string dtstr;

	    // Send-port lines carry a fifth word after the type, which is read before the id check.
	    try{
	    scf.skipWhites();
	    str = scf.readWord();
	    if(str.Equals("[SendPorts]")) {
		for(int i = 0; i < _numOfSendPorts; i++){
		    scf.skipWhites();
		    portId = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str = scf.readWord();
		    scf.skipWhites();
		    objectNumber = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str2 = scf.readWord();
		    scf.skipWhites();
		    dtstr = scf.readWord();
		    if(portId != i){
			StringWriter sw = new StringWriter();
			sw.Write("SCF data error in [SendPorts] section. The id number "
				 + i + " was expected, but it was " + portId + "."
				 + OhObject.NEWLINE);
			str3 = sw.ToString();
			sw.Close();
			throw new OhError(str3);
		    }
		    else{
			Assembly pAssem;
			if(asm.PortAssemblyDic.TryGetValue("OhymosNet."+str2,out pAssem)){
			    _sendPorts[i] = OhPort.create(pAssem.GetType("OhymosNet."+str2, true));
			    _sendPorts[i].init(str, objectNumber);
			} else {
			    throw new TypeLoadException("\"" + str2 + "\" does not exist in OHyMoS.NET.");
			};
		    }
		}
	    }
	    else {
		str2 = "SCF data error: no [SendPorts] section." + OhObject.NEWLINE;
		throw new OhError(str2);
	    }
	    }
	    catch(TypeLoadException tl){
		throw tl;
	    }
	    catch(Exception e){
		OhError.WriteStackTrace(e, Console.Error);
		throw;
	    }

	    }
	    finally{
		scf.Close();
	    }
	}
	
	/// <summary>
	/// The arrays stay null until init reads the counts.
	/// </summary>
	public OhScfSubSystem(){
	    _receivePorts = null;
	    _sendPorts    = null;
	    _elements     = null;
	    _iterators    = null;
	    _scfFile      = null;
	    
	    _className    = "OhScfSubSystem";
	}
	
	public override void registerReceivePorts(){
	    // Registers the ports in id order; the next two methods do the same for send ports and
	    // elements.
	    for(int i = 0; i < _numOfReceivePorts; i++){
		register(_receivePorts[i]);
	    }
	}

	public override void registerSendPorts(){
	    for(int i = 0; i < _numOfSendPorts; i++){
		register(_sendPorts[i]);
	    }
	}

	public override void registerComponents(){
	    for(int i = 0; i < _numOfElements; i++){
		register(_elements[i]);
	    }
	}

	public override void registerIterators(){
	    // With no iterator sets, the file is not opened at all.
	    if(_numberOfIteratorSets > 0){
		// creates Streamreader
		OhStreamReader scf = null;
		try {
		    scf = new OhStreamReader(_scfFile, true);
		} 
		catch (FileNotFoundException fe) {
		    OhError.WriteStackTrace(fe, Console.Error);
		    throw;
		}
		
		// The file is closed when this method ends, however it ends.
		try{
		// reads the line the "[RegisterIterators]" section starts
		string str = null;
		bool existRI = false;
		try{
		    scf.skipWhites();
		    // Scans every word from the start of the file, so the header is found wherever it
		    // sits. Reaching the end, or an IOException, without finding it raises an OhError with
		    // an empty message.
		    while((str = scf.readWord()) != null){
			if(str.Equals("[RegisterIterators]")){
			    existRI = true;
			    break;
			}
		    }
		}
		catch(IOException ie){
		    OhError.WriteStackTrace(ie, Console.Error);
		}
		
		if(!existRI){
		    throw new OhError("");
		}
		
		// reads the contents of the "[RegisterIterators]" section
		try{
		    for(int i = 0; i < _numberOfIteratorSets; i++){
			// "numOfIt" means "number_Of_Iterators"
			scf.skipWhites();
			// Each set is a count followed by that many iterator ids; for "2 0 1", iterators 0 and
			// 1 form one set.
			int numOfIt = int.Parse(scf.readWord());
			
			// an empty index of _iterator[] is found
			int it = 0;
			bool existNI = false;
			// Takes the first empty slot of _iteratorArray, so sets fill slots in file order. If
			// every one of the _numberOfIteratorSets slots is taken, an OhError follows.
			for(it = 0; it < _numberOfIteratorSets; it++){
			    if(_iteratorArray[it] == null){
				existNI = true;
				break;
			    }
			}

			if(!existNI){
			    throw new OhError(oPrintString("    ")
					     );
			}

			for(int j = 0; j < numOfIt; j++){
			    scf.skipWhites();
			    // The id indexes _iterators directly, with no range check of its own.
			    int id = int.Parse(scf.readWord());
			    register(_iterators[id]);
			}
			// makeObjectArray receives the slot's current count through a one-element array and
			// hands back the updated count the same way. _objectList is then cleared, so the next
			// set starts from an empty list.
			int[] iarray = new int[1];
			iarray[0] = _numberOfIterators[it];
			_iteratorArray[it] = 
			    makeObjectArray(iarray);
			_numberOfIterators[it] = iarray[0];
			_objectList.Clear();
		    }
		}
		catch(IOException ie){
		    OhError.WriteStackTrace(ie, Console.Error);
		    throw;
		}
		}
		finally{
		    scf.Close();
		}
	    }
	}

	/// <summary>
	/// Reads connection lines until a terminator word. A missing [ConnectPorts] header raises an
	/// OhError with an empty message.
	/// </summary>
	public override void connectPorts(){
	    // creates Streamreader
	    OhStreamReader scf = null;
	    try {
		scf = new OhStreamReader(_scfFile, true);
	    } 
	    catch (FileNotFoundException fe) {
		OhError.WriteStackTrace(fe, Console.Error);
		throw;
	    }
	    
	    // The file is closed when this method ends, however it ends.
	    try{
	    // reads the line the "[ConnectPorts]" section starts
	    string str = null;
	    bool existCP = false;
	    try{
		scf.skipWhites();
		while((str = scf.readWord()) != null){
		    if(str.Equals("[ConnectPorts]")){
			existCP = true;
			break;
		    }
		}
	    }
	    catch(IOException ie){
		OhError.WriteStackTrace(ie, Console.Error);
	    }
	    
	    if(!existCP){
		throw new OhError("");
	    }
	    
	    // reads the contents of the "[ConnectPorts]" section
	    string conxCompo       = null;
	    string conxCompoAnode  = null;
	    int    conxCompoNumber = 0;
	    int    conxCompoAnodeNumber = 0;
	    try{
		while(true){
		    scf.skipWhites();
		    str = scf.readWord();
		    
		    // a section "[ConnectPorts]" ends
		    if(str[0] == 'z'){
			break;
		    }
		    // the line describes the connector's sub-system
		    else if(str[0] == 'r'){
			scf.skipWhites();
			int rnum = int.Parse(scf.readWord());
			// rnum is checked against the receive-port count before the target tag is read.
			if(rnum >= _numOfReceivePorts){
			    throw new OhError(_scfFile + ": Illegal receive port number: r " + rnum);
			}
			    
			scf.skipWhites();
			str = scf.readWord();
			
			// A c or i target line also gives the name and number of the target's own receiving
			// port.
			if(str[0] == 'c'){		// element
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfElements){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal element number: c " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s);
			    }
			    // For "r 0 c 1 x 2", receive port 0 feeds element 1's port x numbered 2. An s
			    // target instead joins two ports directly and gives no name.
			    connect(_receivePorts[rnum], 
				    _elements[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 'i'){		// iterator
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfIterators){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal iterator element number: i " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s);
			    }
			    connect(_receivePorts[rnum], 
				    _iterators[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 's'){		// port
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    if(id >= _numOfSendPorts){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal output port number: s " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s); 
			    }
			    connect(_receivePorts[rnum], _sendPorts[id]
				    );
			}
			else{
			    throw new OhError("");
			}
		    }
		    // the line describes the element sub-system
		    else if(str[0] == 'c'){
			scf.skipWhites();
			int cnum = int.Parse(scf.readWord());
			scf.skipWhites();
			conxCompoAnode = scf.readWord();
			scf.skipWhites();
			conxCompoAnodeNumber = int.Parse(scf.readWord());
			// A c or i source line gives its own port name and number right after its id, then a
			// target in the same forms as an r line. For example, "c 0 x 1 s 2" links port x
			// number 1 of element 0 to send port 2.
			if(cnum >= _numOfElements){
			    throw new OhError(_scfFile + ": Illegal element number: c " + cnum);
			}
			    
			scf.skipWhites();
			str = scf.readWord();
			
			if(str[0] == 'c'){		// element
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfElements){
				throw new OhError(_scfFile + 
						  ": Illegal element number: c " + id);
			    }
			    connect(_elements[cnum], conxCompoAnode, conxCompoAnodeNumber, 
				    _elements[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 'i'){		// iterator
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfIterators){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal iterator element number: i " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s);
			    }
			    connect(_elements[cnum], conxCompoAnode, conxCompoAnodeNumber, 
				    _iterators[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 's'){		// port
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    if(id >= _numOfSendPorts){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal output port number: s " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s); 
			    }
			    connect(_elements[cnum], conxCompoAnode, conxCompoAnodeNumber, 
				   _sendPorts[id]
				    );
			}
			else{
			    throw new OhError("");
			}
		    }
		    // the line describes the iterator sub-system
		    else if(str[0] == 'i'){
			scf.skipWhites();
			int inum = int.Parse(scf.readWord());
			scf.skipWhites();
			conxCompoAnode = scf.readWord();
			scf.skipWhites();
			conxCompoAnodeNumber = int.Parse(scf.readWord());
			if(inum >= _numOfIterators){
			    throw new OhError(_scfFile + ": Illegal iterator element number: i " + inum);
			}
			    
			scf.skipWhites();
			str = scf.readWord();
			
			if(str[0] == 'c'){		// element
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfElements){
				throw new OhError(_scfFile + 
						  ": Illegal element number: c " + id);
			    }
			    connect(_iterators[inum], conxCompoAnode, conxCompoAnodeNumber, 
				    _elements[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 'i'){		// iterator
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    scf.skipWhites();
			    conxCompo = scf.readWord();
			    scf.skipWhites();
			    conxCompoNumber = int.Parse(scf.readWord());
			    if(id >= _numOfIterators){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal iterator element number: i " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s);
			    }
			    connect(_iterators[inum], conxCompoAnode, conxCompoAnodeNumber, 
				    _iterators[id], conxCompo, conxCompoNumber
				    );
			}
			else if(str[0] == 's'){		// port
			    scf.skipWhites();
			    int id = int.Parse(scf.readWord());
			    if(id >= _numOfSendPorts){
				StringWriter sw = new StringWriter();
				sw.Write(_scfFile + ": Illegal output port number: s " + id);
				string s = sw.ToString();
				sw.Close();
				throw new OhError(s); 
			    }
			    connect(_iterators[inum], conxCompoAnode, conxCompoAnodeNumber, 
				   _sendPorts[id]
				    );
			}
			else{
			    throw new OhError("");
			}
		    }
		    else{
			// A line may start only with z, r, c or i.
			throw new OhError("illegal character in SCF file.");
		    }
		}
	    }
	    catch(IOException ie){
		OhError.WriteStackTrace(ie, Console.Error);
		throw;
	    }
	    }
	    finally{
		scf.Close();
	    }
	}

	/// <summary>
	/// [ConnectComponents] entries are "type1 id1 type2 id2 number". Any tag other than 'c' is
	/// taken as an iterator, and ids are not range-checked.
	/// </summary>
	public override void connectComponents(){
	    // creates Streamreader
	    OhStreamReader scf = null;
	    try {
		scf = new OhStreamReader(_scfFile, true);
	    } 
	    catch (FileNotFoundException fe) {
		OhError.WriteStackTrace(fe, Console.Error);
		throw;
	    }

	    // The file is closed when this method ends, however it ends.
	    try{
	    // reads the line the "[ConnectComponents]" section starts
	    string str = null;
	    bool existCP = false;
	    try{
		scf.skipWhites();
		while((str = scf.readWord()) != null){
		    if(str.Equals("[ConnectComponents]")){
			existCP = true;
			break;
		    }
		}
	    }
	    catch(IOException ie){
		OhError.WriteStackTrace(ie, Console.Error);
	    }
	    
	    if(!existCP){
		throw new OhError("");
	    }
	    
	    // reads the contents of the "[ConnectComponents]" section
	    try{
		// Each entry is read in full before the lookup. For "c 0 i 1 3", iterator 1 is registered
		// on element 0 under number 3.
		while(true){
		    scf.skipWhites();
		    string str_1 = scf.readWord();
		    // As in connectPorts, a word starting with z ends the section.
		    if(str_1[0] == 'z')
			break;
		    scf.skipWhites();
		    string str_2;
		    int id1 = int.Parse(scf.readWord());
		    scf.skipWhites();
		    str_2 = scf.readWord();
		    scf.skipWhites();
		    int id2 = int.Parse(scf.readWord());
		    scf.skipWhites();
		    int number = int.Parse(scf.readWord());
		    OhElement inst1 = ((str_1[0] == 'c')?
				       _elements[id1] : _iterators[id1]
				       );
		    OhElement inst2 = ((str_2[0] == 'c')?
				       _elements[id2] : _iterators[id2]
				       );
		    // inst2 is registered on inst1 under that number; the direction matters.
		    inst1.register(inst2,number);
		}
	    }
	    catch(IOException ie){
		OhError.WriteStackTrace(ie, Console.Error);
		throw;
	    }
	    }
	    finally{
		scf.Close();
	    }
	}

	public override string basicInfo(){
	    return "Sub-system model which uses a \"structure configuration file\"";
	}
    }
}
