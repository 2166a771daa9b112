using System;
using System.IO;
using System.Reflection;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

public class EasySerializer{

	public static void SerializeObjectToFile(object serializableObject, string filePath){

		SetEnvironmentVariables();
		
		Stream stream = File.Open(filePath, FileMode.Create);
		
		BinaryFormatter bFormatter = new BinaryFormatter();
		
		bFormatter.Binder = new VersionDeserializationBinder();
		
		bFormatter.Serialize(stream, serializableObject);
		stream.Close();
	}

	public static System.Object DeserializeObjectFromFile(string filePath){
		
		if(!File.Exists(filePath))
			return null;
	
		SetEnvironmentVariables();
		

		Stream stream = null;

		try{
			stream = File.Open(filePath, FileMode.Open);
		}catch(FileNotFoundException){
			return null;
		}
		
		BinaryFormatter bFormatter = new BinaryFormatter();
		
		bFormatter.Binder = new VersionDeserializationBinder();

		System.Object obj;
		try{
			obj = bFormatter.Deserialize(stream);
		}finally{
			stream.Close();
		}

		
		return obj;
	}


	static void SetEnvironmentVariables(){
	#if NETFX_CORE
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	#else
		System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	#endif
	}
}


sealed public class VersionDeserializationBinder : SerializationBinder {
	
	public override Type BindToType(string assemblyName, string typeName){
		
		if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName)) { 
			String exeAssembly = Assembly.GetExecutingAssembly().FullName; 
			
			
			// The following line of code returns the type. 
			return Type.GetType(String.Format("{0}, {1}", typeName, exeAssembly));
		}
		
		return null;
		
	} 
}
