/*
 * Lazy-fill helpers that take a field by ref and assign it only while it is null: by loading from
 * Resources, by getting or adding a component, or by calling a delegate. Each CheckObject overload
 * places its delegate in the matching arity slot of CheckResult and passes null for the other
 * slots, with TResult filling the unused type parameters. A failure logs a warning and leaves the
 * field as it was.
 */
using UnityEngine;
using System;

public static class ResoureUtility {	
	/// <summary>
	/// A non-null rResource skips the load entirely, so repeated calls load at most once
	/// successfully.
	/// </summary>
	public static void CheckLoad<T>(ref T rResource,string iPath)
		where T:UnityEngine.Object{
		if(rResource == null)
		{
			T tResult = (T)Resources.Load(iPath,typeof(T));
			if(tResult != null){
				rResource = tResult;
			}else{
				Debug.LogWarning("Load the resource("+iPath+") error.");
			}
		}
	}
	
	public static void CheckAddComponent<T>(GameObject iGO,ref T rResource)
		where T:Component{
		CheckComponent(iGO,ref rResource,true);
	}
	
	public static void CheckGetComponent<T>(GameObject iGO,ref T rResource)
		where T:Component{
		CheckComponent(iGO,ref rResource,false);
	}
	
	public static void CheckObject<TResult>
		(Func<TResult> iFunc,ref TResult rTResult){
		// The TResult type arguments only fill unused slots; their delegates are null and never
		// invoked.
		CheckResult<TResult, TResult, TResult,TResult,TResult>(iFunc,null,null, null,null ,ref rTResult);
	}
	
	public static void CheckObject<T1,TResult>
		(Func<T1,TResult> iFunc,ref TResult rTResult , T1 iT1){
		CheckResult<T1, TResult, TResult,TResult,TResult>(null, iFunc,null, null,null ,ref rTResult,iT1);
	}
	
	public static void CheckObject<T1,T2,TResult>
		(Func<T1,T2,TResult> iFunc,ref TResult rTResult , T1 iT1 , T2 iT2){
		CheckResult<T1,T2, TResult, TResult,TResult>(null,null, iFunc, null,null ,ref rTResult,iT1,iT2);
	}
	
	public static void CheckObject<T1,T2,T3,TResult>
		(Func<T1,T2,T3,TResult> iFunc,ref TResult rTResult , T1 iT1 , T2 iT2 , T3 iT3){
		CheckResult<T1,T2,T3, TResult, TResult>(null,null,null, iFunc,null ,ref rTResult,iT1,iT2,iT3);
	}
	
	public static void CheckObject<T1,T2,T3,T4,TResult>
		(Func<T1,T2,T3,T4,TResult> iFunc,ref TResult rTResult , T1 iT1 , T2 iT2 , T3 iT3 , T4 iT4){
		CheckResult<T1,T2,T3,T4, TResult>(null,null,null, null,iFunc ,ref rTResult,iT1,iT2,iT3,iT4);
	}
	
	
	//Private function
	private static void CheckComponent<T>(GameObject iGO,ref T rResource,bool iIsAdd)
		where T:Component{
		// Treats both a null reference and an object whose ToString gives "null" as missing.
		if(iGO != null && iGO.ToString() != "null"){
			// An already set field returns at once, so neither GetComponent nor AddComponent runs
			// again.
			if(rResource == null){
				rResource = iGO.GetComponent<T>();
			}else{
				return;
			}
			
			// A component is added only when GetComponent found none, so repeated calls never
			// stack duplicates.
			if(rResource == null){
				if(iIsAdd){
					rResource = iGO.AddComponent<T>();
					if(rResource == null){	
						Debug.LogWarning(
							"Add the component to the gameobjcet("+ iGO.name +") is fail.");
					}
				}else{
					Debug.LogWarning(
						"There isn't the component in the gameobjcet("+ iGO.name +").");
				}
			}
		}else{
			Debug.LogWarning("Can't get component, beacuse of the gameobject is null.");
		}
	}
	
	/// <summary>
	/// Delegates are tried in arity order 0 to 4; every public overload passes exactly one non-null
	/// delegate, so only that one runs. Arguments beyond its arity keep their defaults.
	/// </summary>
	private static void CheckResult<T1,T2,T3,T4,TResult>
		(Func<TResult> iFunc0,Func<T1,TResult> iFunc1,Func<T1,T2,TResult> iFunc2,Func<T1,T2,T3,TResult> iFunc3,Func<T1,T2,T3,T4,TResult> iFunc4,
		ref TResult rTResult , T1 iT1 = default(T1) , T2 iT2 = default(T2) , T3 iT3 = default(T3) , T4 iT4 = default(T4)){
		// Any value already in the field, unless its ToString gives "null", counts as set and
		// leaves the field untouched.
		if(rTResult != null && rTResult.ToString() != "null"){
			return;
		}

		string tError = "The result by checked is null.";
		
		if(iFunc0 != null){
			TResult tResult = iFunc0();
			if(tResult != null){
				rTResult = tResult;
			}else{
				Debug.LogWarning(tError);
			}
		}
		
		if(iFunc1 != null){
			TResult tResult = iFunc1(iT1);
			if(tResult != null){
				rTResult = tResult;
			}else{
				Debug.LogWarning(tError);
			}
		}
		
		if(iFunc2 != null){
			TResult tResult = iFunc2(iT1 , iT2);
			if(tResult != null){
				rTResult = tResult;
			}else{
				Debug.LogWarning(tError);
			}
		}
		
		if(iFunc3 != null){
			TResult tResult = iFunc3(iT1 , iT2 , iT3);
			if(tResult != null){
				rTResult = tResult;
			}else{
				Debug.LogWarning(tError);
			}
		}
		
		if(iFunc4 != null){
			TResult tResult = iFunc4(iT1 , iT2 , iT3 , iT4);
			if(tResult != null){
				rTResult = tResult;
			}else{
				Debug.LogWarning(tError);
			}
		}
	}
}
