/*
 * Generates at runtime, once per interface type T, a sealed class that implements T with one
 * read-only backing field per property, a getter returning that field, and a constructor taking
 * every property value in GetProperties order. The generated type is then closed into a converter
 * provider, so that ConstructorBinder, which needs the concrete type as a generic argument, can
 * supply IDataRecord-to-T converter factories. Lazy fields make type generation, provider creation
 * and the two shared factories happen at most once each, on first use, and thread-safely.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace DORRINIA.LP.LayeredArch.Data
{

	public static class InterfaceBinder<T> {
		/// <summary>
		/// Lets non-generic code reach ConstructorBinder&lt;TConcrete&gt; when TConcrete exists
		/// only as a runtime Type; the two implementations differ only in which ConstructorBinder
		/// member they return.
		/// </summary>
		internal interface IConverterProvider {
			IConverterFactory<IDataRecord, T> GetConverter();
			IConverterFactory<IDataRecord, T> GetConverter( IDatabaseFieldMapper fieldMapper );
		}

		internal sealed class AllFieldsConverterProvider<TConcrete> : IConverterProvider where TConcrete : class, T {
			IConverterFactory<IDataRecord, T> IConverterProvider.GetConverter() {
				return ConstructorBinder<TConcrete>.AllFields;
			}

			IConverterFactory<IDataRecord, T> IConverterProvider.GetConverter( IDatabaseFieldMapper dbFieldMapper ) {
				return new ConstructorBinder<TConcrete>.AllFieldsFactory( dbFieldMapper );
			}
		}

		internal sealed class MatchedFieldsConverterProvider<TConcrete> : IConverterProvider where TConcrete : class, T {
			IConverterFactory<IDataRecord, T> IConverterProvider.GetConverter() {
				return ConstructorBinder<TConcrete>.MatchedFields;
			}

			IConverterFactory<IDataRecord, T> IConverterProvider.GetConverter( IDatabaseFieldMapper dbFieldMapper ) {
				return new ConstructorBinder<TConcrete>.MatchedFieldsFactory( dbFieldMapper );
			}
		}

		internal static class ImplementationBuilder {
			/// <summary>
			/// Rejects anything but an interface made solely of read-only, non-indexed properties,
			/// with at least one property, reporting each case through
			/// InterfaceBinderTypeException.
			/// </summary>
			internal static Type Build() {
				Type interfaceType = typeof( T );
				if ( !interfaceType.IsInterface ) { throw new InterfaceBinderTypeException( "Only interface types are supported." ); }
				if ( interfaceType.GetEvents().Length != 0 ) { throw new InterfaceBinderTypeException( "Interfaces with events are not supported." ); }

				foreach ( MethodInfo methodInfo in interfaceType.GetMethods() ) {
					// Property accessors are special-name methods, so only ordinary methods fail
					// here; a getter-only property passes.
					if ( !methodInfo.IsSpecialName ) { throw new InterfaceBinderTypeException( "Interfaces with methods are not supported." ); }
				}

				PropertyInfo[] properties = interfaceType.GetProperties();
				if ( properties.Length == 0 ) { throw new InterfaceBinderTypeException( "Interfaces without properties are not supported." ); }

				// Each T gets its own run-only dynamic assembly, kept in memory and never saved,
				// so the fixed name DynamicType is unique within its own module.
				AssemblyName assemblyName = new AssemblyName( "DORRINIA.LP.LayeredArch.Data.InterfaceBinder" );
				AssemblyBuilder assemblyBuilder = AssemblyBuilder.DefineDynamicAssembly( assemblyName, AssemblyBuilderAccess.Run );
				ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule( "DynamicModule" );
				TypeBuilder typeBuilder = moduleBuilder.DefineType( "DynamicType", TypeAttributes.Sealed | TypeAttributes.Serializable, typeof( object ), new Type[] { interfaceType } );

				var fieldBuilders = new List<FieldBuilder>();

				// get_{PropertyName}
				foreach ( PropertyInfo propertyInfo in properties ) {
					if ( propertyInfo.CanWrite ) { throw new InterfaceBinderTypeException( "Interfaces with property setters are not supported." ); }
					if ( propertyInfo.GetIndexParameters().Length != 0 ) { throw new InterfaceBinderTypeException( "Interfaces with indexed properties are not supported." ); }

					FieldBuilder fieldBuilder = typeBuilder.DefineField(
						"m_" + propertyInfo.Name,
						propertyInfo.PropertyType,
						FieldAttributes.Private | FieldAttributes.InitOnly
					);
					fieldBuilders.Add( fieldBuilder );

					// FamANDAssem | Family adds up to MethodAttributes.Public; being public,
					// virtual, final and named get_<Name>, the method implicitly implements the
					// interface getter without an explicit override mapping.
					MethodBuilder methodBuilder = typeBuilder.DefineMethod(
						"get_" + propertyInfo.Name,
						MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Final | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName,
						propertyInfo.PropertyType,
						new Type[ 0 ]
					);
					ILGenerator methodILGenerator = methodBuilder.GetILGenerator();
					methodILGenerator.Emit( OpCodes.Ldarg_0 );
					methodILGenerator.Emit( OpCodes.Ldfld, fieldBuilder );
					methodILGenerator.Emit( OpCodes.Ret );

					PropertyBuilder propertyBuilder = typeBuilder.DefineProperty( propertyInfo.Name, System.Reflection.PropertyAttributes.None, propertyInfo.PropertyType, null );
					propertyBuilder.SetGetMethod( methodBuilder );
				}

				// .ctor
				Type[] fieldTypes = fieldBuilders.Select( field => field.FieldType ).ToArray();
				ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(
					MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig,
					CallingConventions.Standard,
					fieldTypes
				);
				// Parameter positions start at 1 because position 0 is the return value; names
				// follow the same property order as the fields, so argument n fills the n-th
				// property.
				int parameterIndex = 1;
				foreach ( PropertyInfo propertyInfo in properties ) {
					constructorBuilder.DefineParameter( parameterIndex++, ParameterAttributes.None, propertyInfo.Name );
				}
				ILGenerator il = constructorBuilder.GetILGenerator();
				il.Emit( OpCodes.Ldarg_0 );
				// Chains to object's parameterless constructor before the fields are assigned.
				il.Emit( OpCodes.Call, typeof( object ).GetConstructor( Type.EmptyTypes ) );
				int argumentIndex = 1;
				foreach ( FieldBuilder fieldBuilder in fieldBuilders ) {
					il.Emit( OpCodes.Ldarg_0 );
					il.Emit( OpCodes.Ldarg_S, argumentIndex++ );
					il.Emit( OpCodes.Stfld, fieldBuilder );
				}
				il.Emit( OpCodes.Ret );

				// CreateType finalizes the type; no members can be added after this.
				Type type = typeBuilder.CreateType();
				return type;
			}
		}

		/// <summary>
		/// ExecutionAndPublication runs each factory delegate at most once even under concurrent
		/// first access; an exception thrown by Build is cached, so every later use rethrows the
		/// same InterfaceBinderTypeException.
		/// </summary>
		private static readonly Lazy<Type> m_implementationType = new Lazy<Type>( () => ImplementationBuilder.Build(), LazyThreadSafetyMode.ExecutionAndPublication );
		private static readonly Lazy<IConverterProvider> m_allFieldsProvider = new Lazy<IConverterProvider>( () => CreateConverterProvider( typeof( AllFieldsConverterProvider<> ) ), LazyThreadSafetyMode.ExecutionAndPublication );
		private static readonly Lazy<IConverterFactory<IDataRecord, T>> m_allFields = new Lazy<IConverterFactory<IDataRecord, T>>( () => m_allFieldsProvider.Value.GetConverter(), LazyThreadSafetyMode.ExecutionAndPublication );
		private static readonly Lazy<IConverterProvider> m_matchedFieldsProvider = new Lazy<IConverterProvider>( () => CreateConverterProvider( typeof( MatchedFieldsConverterProvider<> ) ), LazyThreadSafetyMode.ExecutionAndPublication );
		private static readonly Lazy<IConverterFactory<IDataRecord, T>> m_matchedFields = new Lazy<IConverterFactory<IDataRecord, T>>( () => m_matchedFieldsProvider.Value.GetConverter(), LazyThreadSafetyMode.ExecutionAndPublication );

		private static IConverterProvider CreateConverterProvider( Type converterProviderType ) {
			Type implementationType = m_implementationType.Value;
			// The nested provider type is generic over both the outer T and its own TConcrete, so
			// closing it needs two arguments, e.g. (IFoo, DynamicType) for InterfaceBinder<IFoo>.
			Type typedConverterProviderType = converterProviderType.MakeGenericType( typeof( T ), implementationType );
			// The generated type is a class implementing T, which satisfies the TConcrete : class,
			// T constraint; the provider's implicit parameterless constructor lets Activator
			// create it.
			object converterProviderObject = Activator.CreateInstance( typedConverterProviderType );
			IConverterProvider converterProvider = (IConverterProvider)converterProviderObject;
			return converterProvider;
		}

		/// <summary>
		/// Shared instance, built on first access and returned on every later access.
		/// </summary>
		public static IConverterFactory<IDataRecord, T> AllFields {
			get { return m_allFields.Value; }
		}

		/// <summary>
		/// Unlike AllFields, this creates a new factory on each call around the given mapper,
		/// reusing only the cached provider and the generated type.
		/// </summary>
		public static IConverterFactory<IDataRecord, T> CreateAllFields( IDatabaseFieldMapper fieldMapper ) {
			IConverterFactory<IDataRecord, T> converterFactory = m_allFieldsProvider.Value.GetConverter( fieldMapper );
			return converterFactory;
		}

		public static IConverterFactory<IDataRecord, T> MatchedFields {
			get { return m_matchedFields.Value; }
		}

		/// <summary>
		/// Same caching split as the all-fields pair: the provider is shared, and the mapper-bound
		/// factory is new on each call.
		/// </summary>
		public static IConverterFactory<IDataRecord, T> CreateMatchedFields( IDatabaseFieldMapper fieldMapper ) {
			IConverterFactory<IDataRecord, T> converterFactory = m_matchedFieldsProvider.Value.GetConverter( fieldMapper );
			return converterFactory;
		}
	}

}
