/*
 * Turns each row of a PostgreSQL result into an int data pack. The time comes from convertDateTime
 * and the value from _valueColumn.
 */
using System;
using System.Data;
using Npgsql;


namespace OhymosNet
{
  public class OhInputDBPgSqlInt: OhInputDBPgSql
  {
    // CONSTRUCTOR
	 public OhInputDBPgSqlInt()
	 {
	   _className="OhInputDBPgSqlInt";
	 }

    // ABSTRACT 

    public override OhDataPack makeDataPack(DataRow aDr){
      IOhTimePointImmutable ot=convertDateTime(aDr);
      // This is an unboxing cast, so the cell must hold a boxed int.
      int v = (int)(aDr[_valueColumn]);
      OhDataPackInt elm = new OhDataPackInt(ot,v);
      return elm;
    }

    public override String DataType
    {
      get
	      {
	        return "int";
	      }
    }

  }
}
